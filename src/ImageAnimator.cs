/*
 * Drives one widget's position and alpha over a fixed duration. Each PlayAnimation call subtracts
 * the time delta from the remaining life, converts that into a percentage of elapsed time, and
 * applies every effect whose bit is set in the style mask. PlayAnimationUsingSpeed instead moves
 * the widget at a constant speed until it reaches its destination. Both write the current position
 * into the target's rectangle, so the widget reflects the animation as soon as a call returns.
 */
using UnityEngine;

public class ImageAnimator
{
    public ImageAnimator() { }

   // private
   private float mOriginalAnimationLife;
   private float mCurrentAnimationLife;
   private GenericWidget mTargetObject;
   private Vector2 mStartPosition;
   private Vector2 mCurrentPosition;
   private Vector2 mDestinationPosition;

   // NEW ADDITIONS
   private int mAnimationStyle; // Bit Mask 
   private float mStartTime;

    // Old Implementation
   public void Init2DAnimation(GenericWidget aTargetObject
                               ,Vector2 aStartPosition
                               ,Vector2 aDestinationPosition
                               ,float aTimeToReachDestination)
   {
      // Leaves mStartTime unchanged, so on a fresh instance it is 0 and PlayAnimation acts from
      // its first call.
      mOriginalAnimationLife = aTimeToReachDestination;
      mCurrentAnimationLife = aTimeToReachDestination;
      mTargetObject = aTargetObject;
      mStartPosition = aStartPosition;
      mCurrentPosition = aStartPosition;
      mDestinationPosition = aDestinationPosition;

      // Move towards the destination
      mAnimationStyle = 2;
    }

    // new Implementation
   public void Init2DAnimation(GenericWidget aTargetObject
                               , Vector2 aStartPosition
                               ,Vector2 aDestinationPosition
                               ,int aAnimationStyle
                               ,float aStartTime
                               ,float aAnimationDuration)
   {
      // Until Time.time reaches mStartTime, PlayAnimation leaves the widget untouched and reports
      // not completed.
      mStartTime = aStartTime;
      mOriginalAnimationLife = aAnimationDuration;
      mCurrentAnimationLife = aAnimationDuration;
      mTargetObject = aTargetObject;
      mStartPosition = aStartPosition;
      mCurrentPosition = aStartPosition;
      mDestinationPosition = aDestinationPosition;
      mAnimationStyle = aAnimationStyle;
    }

   // Returns whether the animation has finished or not
   // animation
   // mOriginalAnimationLife    (mCurrentAnimationLife * 100) / mOriginalAnimationLife
   // 2                           1                            50
   public bool PlayAnimation(float aTimeDelta)
   {
      bool aIsCompleted = false;
      if (mStartTime <= Time.time)
      {
         mCurrentAnimationLife -= aTimeDelta;
         if (mCurrentAnimationLife <= 0.0f)
         {
            mCurrentAnimationLife = 0.0f;
            aIsCompleted = true;
         }

         // Despite its name this ends up as the percentage elapsed: with a duration of 2 and 1.5
         // left, 1.5*100/2 = 75, and 100-75 = 25.
         float aStillLeft = (mCurrentAnimationLife * 100.0f) / (mOriginalAnimationLife);
         aStillLeft = 100.0f - aStillLeft;

         int aTempAnimationStyle = mAnimationStyle;
         int aCurrentAnimationStyle = 0;
         int aCounter = 0;
         do
         {
            // Each pass isolates bit aCounter and clears it from the working copy, so the loop
            // stops after the highest set bit; style 18 handles bit 1 (move) at aCounter 1 and bit
            // 4 (fade in) at aCounter 4. A style of 0 still runs one pass and matches no case.
            aCurrentAnimationStyle = (aTempAnimationStyle & (1 << aCounter));
            aTempAnimationStyle = (aTempAnimationStyle & ~(1 << aCounter));

            switch (aCurrentAnimationStyle)
            {
                case 2: // Move towards the destination
                {
                    Vector2 aDirection = (mDestinationPosition - mStartPosition).normalized;
                    float aDistance = (mDestinationPosition - mStartPosition).magnitude;
                    // Covers the elapsed share of the straight-line distance: 25 percent of a
                    // 200-unit path puts the widget 50 units from the start.
                    float aDistanceToTravel = (aStillLeft * aDistance) / 100.0f;
                    Vector2 aDirectionScaledByDistance = aDirection * aDistanceToTravel;
                    mCurrentPosition = mStartPosition + aDirectionScaledByDistance;
                }
                break;

                case 16: // Fade in
                {
                    // Alpha rises from 0 to 1 with elapsed time, while fade out uses the remaining
                    // share and falls from 1 to 0.
                    mTargetObject.mAlphaValue = aStillLeft / 100.0f; 
                }
                break;

                case 32: // Fade out
                {
                    mTargetObject.mAlphaValue = (100.0f - aStillLeft) / 100.0f; 
                }
                break;
            }

            ++aCounter;
         } while (aTempAnimationStyle > 0);

         // Applied on every active call, even without the move bit, in which case the widget is
         // held at its start position.
         mTargetObject.mRect.x = mCurrentPosition.x;
         mTargetObject.mRect.y = mCurrentPosition.y;
      }

      return aIsCompleted;
   }

    // Returns whether the animation has finished or not
   public bool PlayAnimationUsingSpeed(float aSpeed)
   {
      bool aIsCompleted = false;
      float aDistanceToDestination = (mDestinationPosition - mCurrentPosition).magnitude;
      // Completion is reported on the call after arrival, since the call that reaches the
      // destination still returns false.
      if (aDistanceToDestination <= 0.0f)
      {
         aIsCompleted = true;
         return aIsCompleted;
      }

      // Uses Time.deltaTime, so aSpeed is in units per second.
      float aDistanceToTravel = aSpeed * Time.deltaTime; 
      mCurrentPosition = Vector2.MoveTowards(mCurrentPosition, mDestinationPosition, aDistanceToTravel);

      mTargetObject.mRect.x = mCurrentPosition.x;
      mTargetObject.mRect.y = mCurrentPosition.y;

      return aIsCompleted;
   }
}
