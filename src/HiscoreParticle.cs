/*
 * Puts a stopped particle effect at a brick's pos0; Play starts it separately.
 */
using UnityEngine;

public class HiscoreParticle : MonoBehaviour
{
	private Transform trans;
	public ParticleSystem particle;

	void Start()
	{
		trans = transform;
	}

	public void ShowOnBrick(Brick brick)
	{
		particle.Stop();
		trans.position = brick.pos0;
	}

	public void Play()
	{
		particle.Play();
	}

}
