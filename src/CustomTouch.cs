/*
 * Mutable record of one touch whose fields are set and read through accessor pairs, with none
 * derived from another, so callers must keep positions, velocity, direction and angle consistent
 * themselves.
 */
using UnityEngine;
 
 public class CustomTouch
 {
 
     private TouchType touchType;
     /// <summary>
     /// Vector2 is a struct, so getters return copies and changing a returned value leaves the
     /// stored one unchanged.
     /// </summary>
     private Vector2 initialPosition;
     private Vector2 finalPosition;
     private float initialTime;
     private Vector2 touchVelocity;
 
     private Vector2 currentPosition;
 
     /// <summary>
     /// Starts as None, here and again in the constructor, until a caller sets a direction.
     /// </summary>
     private TouchDirection touchDirection = TouchDirection.None;
 
     /// <summary>
     /// Stored exactly as given, with no unit or range applied.
     /// </summary>
     private float touchAngle;
 
     public CustomTouch()
     {
         touchDirection = TouchDirection.None;
     }
 
     public void setTouchType(TouchType touchType)
     {
         this.touchType = touchType;
     }
 
     public TouchType getTouchType()
     {
         return this.touchType;
     }
 
     public void setTouchDirection(TouchDirection touchDirection)
     {
         this.touchDirection = touchDirection;
     }
 
     public TouchDirection getTouchDirection()
     {
         return this.touchDirection;
     }
 
     public void setInitialPosition(Vector2 startPosition)
     {
         initialPosition = startPosition;
     }
 
     public Vector2 getInitialPosition()
     {
         return initialPosition;
     }
 
     public void setTouchVelocity(Vector2 velocity)
     {
         this.touchVelocity = velocity;
     }
 
     public Vector2 getTouchVelocity()
     {
         return touchVelocity;
     }
 
     public void setCurrentPosition(Vector2 position)
     {
         this.currentPosition = position;
     }
 
     public Vector2 getCurrentPosition()
     {
         return currentPosition;
     }
 
     public void setAngle(float angle)
     {
         this.touchAngle = angle;
     }
 
     public float getAngle()
     {
         return touchAngle;
     }
 
     public Vector2 getFinalPosition()
     {
         return finalPosition;
     }
 
     public void setFinalPosition(Vector2 finalPosition)
     {
         this.finalPosition = finalPosition;
     }
 
 }
