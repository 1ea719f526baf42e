namespace Spine {
    /// <summary>
    /// One animated property track; Apply poses the skeleton at a given time.
    /// </summary>
    public interface Timeline {
        /// <summary>Applies this timeline to the skeleton.</summary>
        /// <param name="lastTime">The last time in seconds this timeline was applied. Some timelines trigger only at specific
        ///   times rather than every frame. Eg, a <see cref="Unity.EventTimeline"/> triggers events.</param>
        /// <param name="time">The time in seconds the skeleton is being posed for. Most timelines find the frame before and the frame after
        ///   this time and interpolate between the frame values. Eg, a <see cref="Unity.RotateTimeline"/> modifies the bone's
        ///   <see cref="Bone.Rotation"/> by interpolating between two frame values.</param>
        /// <param name="events">Any triggered events are added.</param>
        /// <param name="alpha">0 applies the current or setup value (depending on <c>blend</c>). 1 applies the timeline value.
        ///   Between 0 and 1 applies a value between the current or setup value and the timeline value. By adjusting
        ///   <c>alpha</c> over time, an animation can be mixed in or out. <c>alpha</c> can also be useful to apply animations on
        ///   top of each other (layering).</param>
        void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }
}
