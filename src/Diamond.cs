/*
 * Spinning collectible that, when any collider enters its trigger, removes its collider against
 * repeat hits, shrinks away, plays a sound and credits one diamond.
 */
using UnityEngine;
using DG.Tweening;

public class Diamond : MonoBehaviour
{
	public GameObject mesh;
	public BoxCollider bcollider;

	void Start()
	{
		transform.DORotate(new Vector3(0,360,0), 5, RotateMode.WorldAxisAdd)
		.SetLoops(-1)
		.SetEase(Ease.Linear);
	}

	void OnTriggerEnter(Collider other)
	{
		Destroy(bcollider);
		Destroy(gameObject, 2);
		mesh.transform.DOScale(Vector3.zero, 0.25f);
		SoundBase.PlayOneShot(SoundBase.Instance.diamond);

		GamePlay.Instance.AddDiamonds(1);
	}
}
