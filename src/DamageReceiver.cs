using System.Collections;
using UnityEngine;

public class DamageReceiver : MonoBehaviour
{
	public float m_HitPoints = 100f;

	// Maximum time that a given collision can apply forces for
	private const float kApplyForceTime = 0.8f; // in sec
	// Force multiplier for apply forces:
	// 20 N per unit of damage
	private const float kDamageForceScale = 20f;
	// Torque scaler of force friction
	private const float kDamageTorqueScale = 1f;
	// Multiplier applied to the force on every physics step
	private const float kDamageForceFalloff = 2f;
	// Scaler for how much of the torque is based of the force
	// Tweaked around a bit to be stable
	private const float kDamageTorqueOverForceScale = 0.05f;
	
	/// <summary>
	/// Lifts every push upward. A hit from directly beside an object at equal height gives (d +
	/// 2·up).normalized, which is about 63° above horizontal.
	/// </summary>
	private static Vector3 kDirectionOffset = 2f * Vector3.up;

	private void Awake()
	{
		if (collider == null)
		{
			Debug.Log("Every Damage receiver needs to have a collider as well",this);
		}
	}


	public virtual void ApplyDamage (DamageMessage damage)
	{
		// Falling below -0.9 counts as death. An object that is already dead takes no more damage
		// but is still pushed.
		bool dead = m_HitPoints < -0.9f;
		if (!dead)
			m_HitPoints -= damage.CalculateDamage(this);


		if (this.rigidbody != null && damage.m_Type != DamageMessage.DamageType.kBulletNoForce)
		{
			Vector3 forceDirection = (transform.position - damage.m_Position).normalized;
			forceDirection = (forceDirection + kDirectionOffset).normalized;

			// Do not apply the force directly, but signal the coroutine to apply the force
			ApplyForceEvent forceEvent = new ApplyForceEvent();
			// Force is 20 per point of damage. A 10-damage bullet pushes with 200 along the offset
			// direction.
			forceEvent.force = forceDirection * (damage.CalculateDamage(this) * kDamageForceScale);
			forceEvent.time = kApplyForceTime; 
			// just used to calculate torque
			forceEvent.position = damage.m_Position;

			// start coroutine to accurately apply physics forces
			StartCoroutine("FixedUpdateApplyForce", forceEvent);
		}
		
		// If we just died, trigger detonation of this
		if (!dead && m_HitPoints < -0.9f)
			this.BroadcastMessage("Detonate");
	}

	private class ApplyForceEvent
	{
		public float time; // time in seconds
		public Vector3 position;
		public Vector3 force;
	}

	/// <summary>
	/// Runs once per physics step for up to 0.8 s of deltaTime. Each step multiplies the force by
	/// 2·deltaTime, so at 0.02 s steps it falls to 4% of its value every step.
	/// </summary>
	private IEnumerator FixedUpdateApplyForce(ApplyForceEvent forceEvent) {
		// Interval for these forces is fixed update
		while (forceEvent.time > 0f) {
			rigidbody.AddForce(forceEvent.force);
	
			// Calculate force torque
			Vector3 torque = Vector3.Cross(forceEvent.position - transform.position, forceEvent.force);
			// Scale it because we did not have time to tweak these numbers
			torque *= kDamageTorqueOverForceScale;
			// Apply torque
			rigidbody.AddTorque(torque);
	
			// Get values ready for next loop
			forceEvent.force *= kDamageForceFalloff * Time.deltaTime;
			// Decrement time left before end of force events
			forceEvent.time -= Time.deltaTime;
			// Wait for next physics frame 
			yield return new WaitForFixedUpdate();
		}
	}


}
