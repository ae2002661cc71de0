/*
 * Copies the screen position of a Unity Touch into a plain class instance that callers can hold
 * and change after the touch itself has moved on.
 */
using UnityEngine;

namespace SyvoTra {

    /// <summary>
    /// Wraps the data of a Unity Touch.
    /// </summary>
    public class WrappedTouch {

        /// <summary>
        /// The screen position of our touch.
        /// </summary>
        public Vector3 Position { set; get; }

        /// <summary>
        /// If we read a Unity touch then we can use this to create a wrapped touch
        /// </summary>
        /// <param name="touch"></param>
        /// <returns></returns>
        public static WrappedTouch FromTouch(Touch touch) {
            WrappedTouch t = new WrappedTouch();
            // Touch.position is a Vector2, so the assignment turns it into a Vector3 whose z is 0.
            t.Position = touch.position;
            return t;
        }

    }

}
