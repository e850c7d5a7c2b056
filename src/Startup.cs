/*
 * Instantiates the assigned prefab on awake, then destroys its own GameObject.
 */
using UnityEngine;

public class Startup : MonoBehaviour
{
	[SerializeField]
	GameObject Prefab;

	void Awake()
	{
		Instantiate(Prefab);
		Destroy(gameObject);
	}
}
