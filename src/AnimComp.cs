/*
 * Plays flipbook animations by moving a material's texture offset and scale across a grid of
 * frames in a sprite sheet. Setup, which Awake runs when autoSetup is set, clones each entry's
 * material, derives the frame size and grid and checks the frame range. ApplyNewAnimation then
 * selects an entry, and Update steps through its frames on a countdown while mbRun is set.
 * UpdateOneFrame turns a frame index into texture coordinates. Calls that read the current entry
 * need ApplyNewAnimation first, because Setup leaves the index at -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnimComp : MonoBehaviour {
	[Serializable]
	public class AnimCompInfo {
		public Material mAnimMat;
		public int iStartF;
		public int iCol = 1;
		public int iRow = 1;
		public int iFrames = 1;
		public Vector2 v2GlobalOffset;
		public Vector2 v2FrameOffset;
		public Vector2 v2GlobalScale;
		public Vector2 v2Scale;

	};

	public AnimCompInfo[] aAnimList;

	/// <summary>
	/// Idle frames for StopAnim: DOWN is the first frame of the sheet.
	/// </summary>
	public enum DIRECTION
	{
		DOWN,
	}

	/// <summary>
	/// -1 means no animation is selected, so UpdateOneFrame and the getters must wait for
	/// ApplyNewAnimation.
	/// </summary>
	int miCurAnimIdx = -1;
	int miCurFrame = 0;
	float mfSpeed = (1f / 30f);
	/// <summary>
	/// Seconds left until the next frame; Update refills it with mfSpeed times speedFactor.
	/// </summary>
	float mfTimeCnt = (1f / 30f);
	bool mbRun = false;

	public bool mbFlipX;
	public bool mbFlipY;
	public bool mbReversePlay;

	public bool autoSetup = true;
	public bool cloneMaterials = true;

	/// <summary>
	/// Integer multiplier on the frame interval, so 2 halves playback speed.
	/// </summary>
	int speedFactor = 1;

	public void setSpeedFactor(int spFac) {
		speedFactor = spFac;
	}

    public AnimComp() {
		miCurAnimIdx = -1;
		miCurFrame = 0;
		mfSpeed = (1f / 30f);
		mfTimeCnt = (1f / 30f);
		mbRun = false;
    }

    // Use this for initialization
    void Start () {
    }

	void Awake () {
		if (autoSetup) {
			Setup ();
		}
	}
	
	public Material GetCurrentAnimMat(){
		return aAnimList [miCurAnimIdx].mAnimMat;
	}

	public int GetCurrentAnimIdx(){
		return miCurAnimIdx;
	}

	public int GetCurrentAnimFrame(){
		return miCurFrame;
	}
		
	public Vector2 GetCurrentAnimScale(){
		return aAnimList[miCurAnimIdx].v2Scale;
	}

	public Material ApplyNewAnimation( int animIdx){
		
		// An out-of-range index returns null and changes nothing; re-selecting the current index
		// keeps its frame instead of rewinding.
		if (animIdx >= aAnimList.Length || animIdx<0){
			return null;
		}
		if (miCurAnimIdx != animIdx){
			miCurAnimIdx = animIdx;
			miCurFrame = aAnimList[animIdx].iStartF;
			UpdateOneFrame(aAnimList[animIdx].iStartF);
		}
		
		return aAnimList [animIdx].mAnimMat;
	}

	/// <summary>
	/// Passing -1 stops on whatever frame is showing.
	/// </summary>
	public void StopAnim( int idleFrame){
		if (idleFrame != -1){
			UpdateOneFrame(idleFrame);
		} 
		StartAnim (false);
	}



	public void StartAnim(bool st){
		mbRun = st;
	}

	public void SetAnimSpeed(float secPerFrms)
	{
		mfSpeed = secPerFrms;
	}

	/// <summary>
	/// Example: with iCol 4, v2Scale (0.25, 0.5) and no frame offsets, frame 6 is column 2, row 1,
	/// so the offset is v2GlobalOffset plus (0.5, 0.5); a negated scale mirrors the frame for
	/// mbFlipX or mbFlipY.
	/// </summary>
	public bool UpdateOneFrame(int frmIdx){
		int actualIdxX = frmIdx % aAnimList [miCurAnimIdx].iCol;
		int actualIdxY = frmIdx / aAnimList [miCurAnimIdx].iCol;
		if (actualIdxY < 0) {
			actualIdxY = 0;
		}

		Vector2 updateSpriteOffset = aAnimList [miCurAnimIdx].v2GlobalOffset;
		updateSpriteOffset.x += actualIdxX*(aAnimList[miCurAnimIdx].v2Scale.x + aAnimList[miCurAnimIdx].v2FrameOffset.x);
		updateSpriteOffset.y += actualIdxY*(aAnimList[miCurAnimIdx].v2Scale.y + aAnimList[miCurAnimIdx].v2FrameOffset.y);
		aAnimList [miCurAnimIdx].mAnimMat.mainTextureOffset = updateSpriteOffset;
		Vector2 actualScale = aAnimList [miCurAnimIdx].v2Scale;
		if (mbFlipX) {
			actualScale.x *= -1;
		}
		if (mbFlipY) {
			actualScale.y *= -1;
		}
		aAnimList [miCurAnimIdx].mAnimMat.mainTextureScale = actualScale;

		return true;
	}
	// Update is called once per frame
	void Update () {
		if (!mbRun || GameLogic.IsAirLevel)
			return;
		mfTimeCnt -= Time.fixedDeltaTime;
		if ( mfTimeCnt > 0)
			return;	
		// With mfSpeed 1/30 and speedFactor 2, a new frame shows about every 0.067 seconds.
		mfTimeCnt = mfSpeed * speedFactor;
		int nextFrame = miCurFrame + (mbReversePlay?-1:1);
		// Forward play wraps back to iStartF and reverse play wraps to the last frame, keeping
		// playback within iStartF to iStartF + iFrames - 1.
		if (!mbReversePlay && nextFrame >= aAnimList[miCurAnimIdx].iStartF + aAnimList[miCurAnimIdx].iFrames) {
			nextFrame = aAnimList[miCurAnimIdx].iStartF;

		} else if (mbReversePlay && nextFrame < aAnimList[miCurAnimIdx].iStartF) {
			nextFrame = aAnimList[miCurAnimIdx].iStartF + aAnimList[miCurAnimIdx].iFrames - 1;
		} 
		if( UpdateOneFrame(nextFrame)){
			miCurFrame = nextFrame;
		}
	}

	public void Setup(){
		Setup(null);
	}

	public void Setup(List<int> noCloneAnims) {

		miCurAnimIdx = -1;
		miCurFrame = 0;
		mfSpeed = (1f / 30f);
		mfTimeCnt = (1f / 30f);
		mbRun = false;

		for (int i = 0; i < aAnimList.Length; i++) {
			int iMaterialRow = aAnimList [i].iRow;
			int iMaterialCol = aAnimList [i].iCol;

			// Cloning gives this component its own material, so moving the offset leaves other
			// users of the original alone; an index listed in noCloneAnims is removed from the
			// caller's list and keeps the shared material.
			if (cloneMaterials) {
				if (noCloneAnims == null) {
					aAnimList [i].mAnimMat = new Material (aAnimList [i].mAnimMat);
				} else {
					if (!noCloneAnims.Remove(i)) {
						aAnimList [i].mAnimMat = new Material (aAnimList [i].mAnimMat);
					}
				}
			}
			GameLogic.sGameLogic.RefineHighresTextures(ref aAnimList[i].mAnimMat);

			// Example: with iCol 0, v2GlobalScale.x 0.24 and v2FrameOffset.x 0.01, iCol becomes
			// (int)(1/0.25) = 4; rows follow the same rule.
			if (iMaterialCol != 0) {
				aAnimList [i].v2Scale.x = 1f/iMaterialCol;
			} else if (aAnimList [i].v2GlobalScale.x != 0) {
				aAnimList[i].iCol = (int)(1f / (aAnimList[i].v2GlobalScale.x  + aAnimList[i].v2FrameOffset.x));
				aAnimList[i].v2Scale.x = aAnimList[i].v2GlobalScale.x;
			} 

			if (iMaterialRow != 0) {
				aAnimList [i].v2Scale.y = 1f/iMaterialRow;
			} else if (aAnimList [i].v2GlobalScale.y != 0) {
				aAnimList[i].iRow = (int)(1f / (aAnimList[i].v2GlobalScale.y + aAnimList[i].v2FrameOffset.y));
				aAnimList[i].v2Scale.y = aAnimList[i].v2GlobalScale.y;
			} 

			aAnimList [i].mAnimMat.mainTextureScale = aAnimList[i].v2Scale;
			aAnimList [i].mAnimMat.mainTextureOffset = aAnimList[i].v2GlobalOffset + aAnimList[i].v2FrameOffset;

			// A range past the grid, negative or empty falls back to the whole sheet: in a 4 by 2
			// grid, iStartF 6 with iFrames 4 needs 10 frames, so the range becomes frames 0 to 7.
			int totalFrames = aAnimList[i].iRow * aAnimList[i].iCol;
			if (totalFrames < (aAnimList[i].iStartF + aAnimList[i].iFrames)
				|| aAnimList[i].iStartF < 0 || aAnimList[i].iFrames <= 0){
				aAnimList[i].iStartF = 0;
				aAnimList[i].iFrames = totalFrames;
			}
		}
	}

	void OnDestroy() {
		for (int i = 0; i < aAnimList.Length; i++) {
			aAnimList [i].mAnimMat = null;
		}
	}
}
