using UnityEngine;

namespace Selvovex.Crabby
{
    /// <summary>
    /// Represents a reusable <see cref="GameObject"/>.
    /// </summary>
    public interface IReusable
    {
        /// <summary>
        /// Gets a boolean value whether this <see cref="GameObject"/> is active to be reused.
        /// </summary>
        bool IsReadyForReuse { get; }

        /// <summary>
        /// Call this method to recycle this object.
        /// </summary>
        void Recycle();

        /// <summary>
        /// Call this method to reuse expired instance.
        /// </summary>
        void Reuse();
    }
}
