/*
 * Holds a serialized array of audio clips; its Awake and Update bodies are empty.
 */
using EduUtils.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class AddStandaloneSounds : MonoBehaviour
{
	public AudioClip[] sounds;

	void Awake()
	{
	}

	private void Update()
	{
	}
}
