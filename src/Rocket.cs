/*
 * A Detonator that goes off after a delay or on its first collision. When it detonates, it stops
 * its particle trail and detaches it before the base detonation runs.
 */
using UnityEngine;
public class Rocket : Detonator
{
	public float m_AutoDetonateDelay = 10;


	void Awake()
	{
		// A delay of 0 or less turns off the timed detonation, leaving only the collision as a
		// trigger.
		if (m_AutoDetonateDelay > 0)
			Invoke("Detonate", m_AutoDetonateDelay);
	}

	void OnCollisionEnter()
	{
        BroadcastMessage("Detonate");
	}
	
    public override void Detonate()
    {
 		ParticleEmitter em = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
        if (em != null)
		{
			em.emit = false;
			// Unparenting means the emitter no longer follows this object's transform, so
			// particles already emitted are not moved with it.
			em.transform.parent = null;
		}
		
		base.Detonate();
    }
}
