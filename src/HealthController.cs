/*
 * Tracks one character's health, shows it as a bar scaled horizontally and plays a looping warning
 * sound when health is low. addHealth changes health by a signed amount: it clamps the value,
 * updates the bar and the sound, and reports the new values. When health reaches zero, it fires
 * onDie once and then drops it. setMaximumHealth refills health to a new maximum.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HealthController:MonoBehaviour
{
    
    [Serializable]
    public class HealthChange:UnityEvent<float, float>
    {}

    #region UI
    public HealthChange onHealthChange = new HealthChange();
    public UnityEvent onDie = new UnityEvent();
    public float maximumHealth;
    [NonSerialized] public float currentHealth;
    private RectTransform healthTop;
    private AudioSource audioSource;
    #endregion UI
    
    #region SoundSetings
    public bool lowHealthAlert;
    private AudioClip lowHealth50;
    private AudioClip lowHealth25;

    #endregion SoundSetings

    private bool haveDied = false;
    /// <summary>
    /// Health starts full at the serialized maximum; a child named Top must exist, because its
    /// scale is the bar.
    /// </summary>
    void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.volume = 1f;
        // Both warning clips are loaded from Resources by name; the source loops, so a clip
        // repeats until it is replaced or stopped.
        lowHealth50 = Resources.Load<AudioClip>("tim dap 50");
        lowHealth25 = Resources.Load<AudioClip>("tim dap 25");
        currentHealth = maximumHealth;
        healthTop = transform.Find("Top").GetComponent<RectTransform>();
        updateUI();
    }

    /// <summary>
    /// Negative values deal damage. With maximum 100 and health 30, adding -50 gives -20, which is
    /// clamped to 0 and marks death. The order is bar, sound, change event, then onDie. Clearing
    /// onDie afterwards lets it fire at most once, and haveDied blocks all later calls.
    /// </summary>
    public void addHealth(float value)
    {
        if (haveDied) return;
        if (onDie == null && currentHealth > 0)
            return;
        currentHealth += value;
        currentHealth = Mathf.Clamp(currentHealth, 0, maximumHealth);
        if (currentHealth <= 0)
            haveDied = true;
        updateUI();
        UpdateHealthSound();
        onHealthChange.Invoke(currentHealth, maximumHealth);
        if (currentHealth <= 0)
        {
            onDie.Invoke();
            onDie = null;
        }
    }

    /// <summary>
    /// At zero the bar object is hidden instead of scaled; otherwise its x scale is the health
    /// fraction, so 40 of 100 gives 0.4.
    /// </summary>
    public void updateUI()
    {
        if (currentHealth <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            healthTop.localScale = new Vector2(currentHealth / (maximumHealth), 1);
        }
    }
    
    /// <summary>
    /// Switches clips only when the band changes, so a playing loop is not restarted on each hit.
    /// Under 25% plays the 25 clip and under 55% the 50 clip; above that, or at zero, the sound
    /// stops. Exceptions are swallowed so that addHealth still raises its events afterwards.
    /// </summary>
    public void UpdateHealthSound()
    {
        if(!lowHealthAlert)
            return;
        try
        {
            if (currentHealth <= 0)
            {
                if (audioSource.clip != null)
                {
                    audioSource.Stop();
                    audioSource.clip = default(AudioClip);
                }
            }
            else if (currentHealth / maximumHealth < 0.25f)
            {
                if (audioSource.clip != lowHealth25)
                {
                    audioSource.Stop();
                    audioSource.time = 0;
                    audioSource.clip = lowHealth25;
                    audioSource.Play();
                }
            }
            else if (currentHealth / maximumHealth < 0.55f)
            {
                if (audioSource.clip != lowHealth50)
                {
                    audioSource.Stop();
                    audioSource.time = 0;
                    audioSource.clip = lowHealth50;
                    audioSource.Play();
                }
            }
            else if (audioSource.clip != null)
            {
                audioSource.Stop();
                audioSource.clip = default(AudioClip);
            }
        }
        catch
        {
            
        }
        
    }

    /// <summary>
    /// Refills to the new maximum and redraws the bar; the sound, the events and the death flag are
    /// left as they were.
    /// </summary>
    public void setMaximumHealth(float maximumHealth)
    {
        this.maximumHealth = maximumHealth;
        currentHealth = maximumHealth;
        updateUI();

    }
}
