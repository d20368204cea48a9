/*
 * Drives a particle system used as a shower. ShowerStart and ShowerEnd play and stop it. On each
 * particle collision, the contact points with the hit object are combined into an axis-aligned
 * Bounds and passed to OnShowerCollision. The particle system is fetched lazily from the same
 * GameObject, and the collision event buffer is reused between calls.
 */
using System;
using UnityEngine;

public class TallenorMakeupShowerhead : MonoBehaviour
{
    public Action<Bounds> OnShowerCollision;

    private ParticleSystem m_WaterParticle;

    private ParticleSystem WaterParticle
    {
        get
        {
            if (m_WaterParticle == null)
            {
                m_WaterParticle = GetComponent<ParticleSystem>();
            }
            return m_WaterParticle;
        }
    }

    private ParticleCollisionEvent[] mCollisionEvents = new ParticleCollisionEvent[16];

    public bool ShowerIsRunning
    {
        get { return WaterParticle.IsAlive(); }
    }

    public void ShowerStart()
    {
        WaterParticle.Play();
    }

    public void ShowerEnd()
    {
        WaterParticle.Stop();
    }

    void OnParticleCollision(GameObject pOther)
    {
        int m_collisionAmount = WaterParticle.GetSafeCollisionEventSize();
        // The buffer is only ever enlarged, never shrunk, so later collisions reuse it without
        // allocating.
        if (mCollisionEvents.Length < m_collisionAmount)
        {
            mCollisionEvents = new ParticleCollisionEvent[m_collisionAmount];
        }

        var count = WaterParticle.GetCollisionEvents(pOther, mCollisionEvents);

        Vector3 tCollisionPoint = mCollisionEvents[0].intersection;
        Vector3 min = tCollisionPoint, max = tCollisionPoint;

        for (int i = 1; i < count; ++i)
        {
            tCollisionPoint = mCollisionEvents[i].intersection;

            if (tCollisionPoint.x < min.x)min.x = tCollisionPoint.x;
            if (tCollisionPoint.y < min.y)min.y = tCollisionPoint.y;
            if (tCollisionPoint.z < min.z)min.z = tCollisionPoint.z;

            if (tCollisionPoint.x > max.x)max.x = tCollisionPoint.x;
            if (tCollisionPoint.y > max.y)max.y = tCollisionPoint.y;
            if (tCollisionPoint.z > max.z)max.z = tCollisionPoint.z;
        }

        var tCenter = (min + max) / 2;
        // Subtracting in this order gives negative extents, so each axis is made positive; for
        // example, points at x = 1 and x = 3 give centre 2 and size 2.
        var tSize = min - max;
        tSize.x = Mathf.Abs(tSize.x);
        tSize.y = Mathf.Abs(tSize.y);
        tSize.z = Mathf.Abs(tSize.z);

        Bounds tBounds = new Bounds(tCenter, tSize);

        if (OnShowerCollision != null)
        {
            OnShowerCollision(tBounds);
        }
    }
}
