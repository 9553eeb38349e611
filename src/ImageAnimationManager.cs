/*
 * Owns a list of ImageAnimator instances, advances them all each update and drops those that
 * report completion. Init must run before any other call, because it creates both lists. Callers
 * add animations through either AddNewAnimation overload, then call UpdateAnimations once per
 * frame with the frame's time delta.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageAnimationManager
{
    public ImageAnimationManager() { }

   /// <summary>
   /// Active animators; their positions are only valid between removals, since RemoveAt shifts
   /// later entries down.
   /// </summary>
   List<ImageAnimator> mArrayOfImageAnimators;  
   /// <summary>
   /// Scratch list of finished indices, filled and emptied within a single UpdateAnimations call.
   /// </summary>
   List<int> mArrayOfRemovedAnimationIndeces;

   public void Init()
   {
        mArrayOfImageAnimators = new List<ImageAnimator>(10);
        mArrayOfRemovedAnimationIndeces = new List<int>(10);
   }

   /// <summary>
   /// The Image2DWidget overload only casts the widget to its base type; both overloads build an
   /// animator the same way.
   /// </summary>
   public void AddNewAnimation (Image2DWidget aTargetGameObject
                                  , Vector2 aStartPosition
                                  , Vector2 aDestinationPosition
                                  ,int aAnimationStyle
                                  ,float aStartTime
                                  ,float aAnimationDuration)
   {
      ImageAnimator aImageAnimator = new ImageAnimator();
      aImageAnimator.Init2DAnimation ( (GenericWidget)aTargetGameObject,
                                        aStartPosition,
                                        aDestinationPosition,
                                        aAnimationStyle,
                                        aStartTime,
                                        aAnimationDuration);

      mArrayOfImageAnimators.Add(aImageAnimator);
   }

    
   public void AddNewAnimation (GenericWidget aTargetObject
                                , Vector2 aStartPosition
                                ,Vector2 aDestinationPosition
                                ,int aAnimationStyle
                                ,float aStartTime
                                ,float aAnimationDuration)
   {
       ImageAnimator aImageAnimator = new ImageAnimator();
       aImageAnimator.Init2DAnimation(aTargetObject,
                                        aStartPosition,
                                        aDestinationPosition,
                                        aAnimationStyle,
                                        aStartTime,
                                        aAnimationDuration);
       mArrayOfImageAnimators.Add(aImageAnimator);
   }

   public void DeleteAnimation()
   {  
    
   }

   public void DeleteAllAnimations()
   {
      mArrayOfImageAnimators.Clear();
   }
	

    // Stop Animation if required
	public void UpdateAnimations(float aTimeDelta)
	{
        bool aIsStopAnimation = false;
		for (int aIndex = 0; aIndex < mArrayOfImageAnimators.Count; aIndex++)
		{
			// PlayAnimation returns true once the animation's life has run out, and the frame that
			// finishes it still applies the final position and alpha.
			aIsStopAnimation = mArrayOfImageAnimators[aIndex].PlayAnimation(aTimeDelta);
            if (aIsStopAnimation)
            {
                mArrayOfRemovedAnimationIndeces.Add(aIndex);
            }
		}

        // Remove Completed Animations .....
        int aIndexToRemove = 0;
        // Indices were collected in ascending order, so removing from the back keeps earlier ones
        // valid: with finished indices 1 and 3, index 3 goes first and index 1 still points at the
        // right animator.
        for (int aIndex = mArrayOfRemovedAnimationIndeces.Count - 1; aIndex >= 0; aIndex--)
        {
            aIndexToRemove = mArrayOfRemovedAnimationIndeces[aIndex];
                mArrayOfImageAnimators.RemoveAt(aIndexToRemove);
        }
        mArrayOfRemovedAnimationIndeces.Clear();
	}
}
