/*
 * Plays the named sound from AudioManager when the Button or Toggle on the same object is used.
 * Each is wired once in Awake if present, a toggle plays only when it is switched on, and nothing
 * plays while no AudioManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayClickAudio : MonoBehaviour
{
    public string m_AudioName;

    private void Awake()
    {
        InitButton();
        InitToggle();
    }

    private void InitButton()
    {
        Button button = this.GetComponent<Button>();
        if (button == null)
        {
            return;
        }

        button.onClick.AddListener(() =>
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayAudioSource(m_AudioName);
            }
        });

    }

    private void InitToggle()
    {
        Toggle toggle = this.GetComponent<Toggle>();
        if (toggle == null)
        {
            return;
        }

        toggle.onValueChanged.AddListener((bool value) =>
        {
            if (value && AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayAudioSource(m_AudioName);
            }
        });

    }
}
