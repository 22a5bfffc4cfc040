using UnityEngine;

namespace TORRIREX.Utils
{
    /// <summary>
    /// Pooled GameObject. This type of object is created a the start of the pools.
    /// Only PooledPrefab objects should be stored in the pools.
    /// </summary>
    public class PooledPrefab : IndexedMonoBehaviour<PooledPrefab>
    {
        /// <summary>
        /// Pool that generated this object and will receive it free once we are done with it.
        /// </summary>
        [HideInInspector]
        public PrefabPool Pool;

        /// <summary>
        /// private variable that can change in order to cancel any scheduled return of this prefab to the pool
        /// </summary>
        [HideInInspector]
        public int ClaimScheduleID;

        /// <summary>
        /// If this is true, it means that the object has been claimed to the pool.
        /// </summary>
        public bool InPool = false;

        /// <summary>
        /// Claim is a more friendly word for return. Simply calls Pool.Claim(this);
        /// </summary>
        public void Claim()
        {
            // The InPool check makes a second claim of an object already back in its pool do
            // nothing.
            if (Pool != null && !InPool)
            {
                Pool.Claim(this);
            }
        }

        /// <summary>
        /// Override for Claim usign custom return time.
        /// </summary>
        /// <param name="t"></param>
        public void Claim(float t)
        {
            // Same guards as Claim(). The pool waits t seconds before returning the object, unless
            // the claim is cancelled first.
            if (Pool != null && !InPool)
            {
                Pool.Claim(this, t);
            }
        }

        /// <summary>
        /// Cancels any scheduled claim
        /// </summary>
        public void CancelScheduledClaim()
        {
            // A delayed claim only goes through if this ID still equals the value captured when it
            // was scheduled. Bumping it therefore cancels every pending one.
            ClaimScheduleID += 1;
        }

        /// <summary>
        /// Returns itself as a PooledPrefab which means each pool can have its own custom derived type.
        /// </summary>
        /// <returns>itself as custom type.</returns>
        public override PooledPrefab GetSelf()
        {
            return this;
        }
    }
}
