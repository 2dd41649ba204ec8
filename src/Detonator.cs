using UnityEngine;

public class Detonator : DamageReceiver  {

	public float m_DetonationDelay = 0.0F;
	public GameObject explosion;
	public GameObject wreck; // NOTE: The wreck MUST have a DamageReceiver object
	private bool m_IsDetonated; // don't detonate all over again

	// May be altered as need be, on each instance of (inherting) objects
	public float m_MinRadius = 4.0f;
	public float m_MaxRadius = 4.0f;
	public float m_Damage = 10.0f;

	/// <summary>
	/// The flag is set before the delayed call, so repeated Detonate broadcasts during the delay
	/// schedule only one detonation.
	/// </summary>
	public virtual void Detonate () {
		// Do not apply detonate multiple times
		if (m_IsDetonated)
			return;

		m_IsDetonated = true;

		Invoke("DetonateImplementation", m_DetonationDelay);
	}

	private void DetonateImplementation()	{
		if (explosion != null)
			InstantiateWithMovement(explosion);

		GameObject wreckInstance = null;
		if (wreck != null)
			wreckInstance = InstantiateWithMovement(wreck);
		
		// Unity destroys the object at the end of the frame, so transform and the damage pass
		// below still work on this call.
		DestroyObject(this.gameObject);
		
		// Apply Detonation damage
		DamageReceiver receiver = null;
		// The spawned wreck is excluded, so this blast does not hit what it leaves behind.
		if ( wreckInstance != null )
			receiver = wreckInstance.GetComponent(typeof(DamageReceiver)) as DamageReceiver;
		
		ApplyDetonationDamage(receiver);
	}
	
	private GameObject InstantiateWithMovement(GameObject go) {
		go = (GameObject)Instantiate (go, transform.position, transform.rotation);
		if (go.rigidbody != null && this.rigidbody != null)
		{
			go.rigidbody.velocity = this.rigidbody.velocity;
			go.rigidbody.angularVelocity = this.rigidbody.angularVelocity;
		}
		return go;
	}

	private void ApplyDetonationDamage (DamageReceiver exclude)
	{
		DamageMessage message = new DamageMessage(DamageMessage.DamageType.kExplosionSplashDamage, m_Damage, transform.position, m_MinRadius, m_MaxRadius);
		
		// The sphere uses the max radius, matching the point where the falloff reaches zero.
		// Several colliders on one receiver each apply the damage once.
		Collider[] overlaps = Physics.OverlapSphere(transform.position, m_MaxRadius);
		
		foreach (Collider collider in overlaps)
		{
			DamageReceiver receiver = collider.GetComponent(typeof(DamageReceiver)) as DamageReceiver;
			
			if (receiver != null && receiver != this && receiver != exclude)
				receiver.ApplyDamage(message);
		}
	}
	
}
