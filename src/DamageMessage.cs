/*
 * Describes one hit: type, power, origin and a range band. Splash damage falls linearly from full
 * power inside the minimum range to zero at the maximum; other types deal full power at any
 * distance.
 */
using UnityEngine;

public class DamageMessage {
	public enum DamageType : int
	{
		kBullet = 0,
		kExplosionSplashDamage = 1,
		kBulletNoForce = 2,
	}
	
	public DamageType m_Type;
	public float m_Power;
	public Vector3 m_Position;
	public float m_MinRange;
	public float m_MaxRange;
	public float m_InvMaxRange;
	
	public DamageMessage (DamageType t, float power, Vector3 position, float min, float max)
	{
		m_Type = t;
		m_Power = power;
		m_Position = position;
		m_MinRange = min;
		m_MaxRange = max;
		
		float range = m_MaxRange - m_MinRange;
		m_InvMaxRange = m_MaxRange - m_MinRange;
		
		// A band under 0.0001 wide gets factor 0, so splash damage stays full at every distance.
		if (range > 0.0001F)
			m_InvMaxRange = 1.0f / m_InvMaxRange;
		else
			m_InvMaxRange = 0.0f;
	}
	
	public float CalculatePercentage (DamageReceiver receiver)
	{
		Vector3 vectorToReceiver = receiver.transform.position - m_Position;
		float distance = vectorToReceiver.magnitude;

		if (distance < m_MinRange)
			return 1.0f;

		// With min 2, max 6 and distance 4: 1 - 2 * 0.25 = 0.5.
		float damage = 1.0f - (distance - m_MinRange) * m_InvMaxRange;
		return Mathf.Max(damage, 0.0f);
	}
	
	public float CalculateDamage (DamageReceiver receiver)
	{
		if (m_Type == DamageType.kExplosionSplashDamage)
			return m_Power * CalculatePercentage(receiver);
		return m_Power;		
	}
}
