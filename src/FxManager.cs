/*
 * Spawns the win or lose effect prefab on request through the scene-persistent static Instance.
 */
using UnityEngine;

public class FxManager : MonoBehaviour
{
	public static FxManager Instance;
	public GameObject m_WinFx;
	public GameObject m_LoseFx;

	public void PlayWinFx()
	{
		GameObject.Instantiate(m_WinFx);
	}

	public void PlayLoseFx()
	{
		GameObject.Instantiate(m_LoseFx);
	}

	void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);
		Instance = this;
	}
}
