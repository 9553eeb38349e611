using System;
using UnityEngine;


/// <summary>
/// Image effect that draws the screen, then multiplies the helper camera's light map over it,
/// tinted by daynightcolor.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/LightmapPass")]
public class LightMapPass : MonoBehaviour
{	
	public Camera	lightmapCam;
	private static Material m_MaterialA = null;
	private static Material m_MaterialC = null;

	public Color	daynightcolor = Color.white;

	/// <summary>
	/// Materials are static and built lazily from the embedded shader source, so every instance
	/// shares one pair.
	/// </summary>
	protected static Material materialAlpha
	{
		get
		{
			if (m_MaterialA == null)
			{
				m_MaterialA = new Material(lightpassAlphaMatString);
				m_MaterialA.hideFlags = HideFlags.HideAndDontSave;
				m_MaterialA.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_MaterialA;
		}
	}
	protected static Material materialColor
	{
		get
		{
			if ( m_MaterialC == null)
			{
				m_MaterialC = new Material(lightpassColorMatString);
				m_MaterialC.hideFlags = HideFlags.HideAndDontSave;
				m_MaterialC.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_MaterialC;
		}
	}

	/// <summary>
	/// Disabling any instance destroys the shared materials; the getters rebuild them on next
	/// access.
	/// </summary>
	protected void OnDisable()
{
	if( m_MaterialA )
	{
		DestroyImmediate(m_MaterialA.shader);
		DestroyImmediate(m_MaterialA);
	}
	if( m_MaterialC )
	{
		DestroyImmediate(m_MaterialC.shader);
		DestroyImmediate(m_MaterialC);
	}
}

	/// <summary>
	/// OnDisable destroys the shared materials, so the tint is given again to the rebuilt one.
	/// </summary>
	void OnEnable ()
	{
		materialColor.color = daynightcolor;
	}

	void Awake ()
	{
		// With no camera assigned, the first camera whose name contains "LightmapCamera" is used.
		if( lightmapCam == null)
		{
			Camera[] ary = Camera.allCameras;
			
			// Loop through all Cameras
			for (int i = 0; i < ary.Length; i++)
			{           
				if( ary[i].name.Contains("LightmapCamera") ){
					lightmapCam = ary[i];
					break;
				}
			}
		}

		// On devices that are not high performance the light map camera is removed and this effect
		// is switched off.
		if(lightmapCam && !PlatformUtility.IsHighPerformanceDevice()) // In low size mode, won't have the lightmap camera
		{
			lightmapCam.transform.gameObject.SetActiveRecursively(false);
			DestroyImmediate(lightmapCam);
			lightmapCam = null;
			this.enabled = false;
		}
	}

	protected void Start ()
	{
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;	
			return;
		}			
		// Both shaders must be supported, though only the colour material is used when rendering.
		if (!materialAlpha.shader.isSupported || !materialColor.shader.isSupported) {
			enabled = false;
			return;
		}

		// The tint is copied here and on each enable, so later changes to daynightcolor have no
		// effect until then.
		materialColor.color = daynightcolor;	
	}

	void Update()
	{
	}

	void FixedUpdate()
	{
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		
		// With no active light map camera the scene is passed through unchanged.
		if(lightmapCam && lightmapCam.active )
		{

			
			// The scene first, then the light map blended over it.
			Graphics.Blit(source, destination);
			Graphics.Blit(lightmapCam.targetTexture, destination, materialColor);
		}
		else
		{
			Graphics.Blit(source, destination);
		}
	}

	void OnDestroy()
	{
		
		if(lightmapCam && lightmapCam.targetTexture)
		{
			lightmapCam.targetTexture = null;
			lightmapCam = null;
		}
	}
	
	/// <summary>
	/// Blend DstColor SrcAlpha multiplies the screen by the light map colour times _Color, then
	/// adds the screen scaled by the light map alpha.
	/// </summary>
	private static string lightpassColorMatString = @"Shader ""LightCpass"" {
	Properties { _MainTex ("""", any) = """" {} 
				_Color (""Main Color"", Color) = (1,1,1,1)}
	SubShader {
		Pass {
			AlphaTest Off ZTest Always Cull Back ZWrite Off Fog { Mode Off }
			Blend DstColor SrcAlpha 
			Lighting Off
			SetTexture [_MainTex] { constantColor[_Color] combine texture*constant }
		}
	}
	Fallback off
}";

	private static string lightpassAlphaMatString = @"Shader ""LightApass"" {
	Properties { _MainTex ("""", any) = """" {} }
	SubShader {
		Pass {
			AlphaTest Off ZTest Always Cull Off ZWrite Off Fog { Mode Off }
			Blend Zero SrcAlpha
			Lighting Off
			SetTexture [_MainTex] {combine texture }
		}
	}
	Fallback off
}";
	
}
