/*
 * A clickable sparkle that lives for lifetime seconds. Clicking it rolls a loot drop, adds one of
 * that item to the GameManager inventory, plays a pickup sound and removes the sparkle. The drop
 * counters are static, so every Shine shares them and they keep counting across sparkles to
 * guarantee rare drops.
 */
using UnityEngine;

public class Shine : MonoBehaviour
{
    public float lifetime = 3f;

    [Header("Sound")]
    public AudioClip pickupSound;
    [Range(0f, 1f)] public float pickupVolume = 1f;

    [Header("Random pitch")]
    [Range(0.1f, 3f)] public float pitchMin = 0.95f;
    [Range(0.1f, 3f)] public float pitchMax = 1.05f;

    [Header("Optional: route into AudioMixer")]
    public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

    /// <summary>
    /// Count the drops since the last Opal and since the last Crystal; GetRandomDrop increments and
    /// resets them.
    /// </summary>
    static int sinceOpal = 0;
    static int sinceCrystal = 0;

    const int opalGuarantee = 20;
    const int crystalGuarantee = 30;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        if (UnityEngine.InputSystem.Mouse.current != null &&
            UnityEngine.InputSystem.Mouse.current.leftButton.wasPressedThisFrame)
        {
            // PŘEVOD POZICE MYŠI (NOVÝ INPUT SYSTÉM)
            Vector2 mousePos =
                UnityEngine.InputSystem.Mouse.current.position.ReadValue();

            Vector2 mouseWorldPos =
                Camera.main.ScreenToWorldPoint(mousePos);

            Collider2D hit =
                Physics2D.OverlapPoint(mouseWorldPos);

            // OverlapPoint returns one collider at the click point, and each Shine compares it
            // with itself, so only the clicked sparkle reacts.
            if (hit != null && hit.gameObject == gameObject)
            {
                // 🎲 LOOT TABULKA
                ItemType drop = GetRandomDrop();

                GameManager.instance.AddItem(drop, 1);
                
                PlayPickupSound();

                Debug.Log("Ziskan drop: " + drop);

                Destroy(gameObject);
            }
        }
    }

    private void PlayPickupSound()
    {
        if (pickupSound == null)
            return;

        float randomPitch = Random.Range(pitchMin, pitchMax);

        // The sound gets its own object so it keeps playing after the sparkle destroys itself
        // right after this call; spatialBlend 0 makes it non-positional despite its position.
        GameObject soundGO = new GameObject("SFX_PickupTemp");
        soundGO.transform.position = transform.position;

        AudioSource source = soundGO.AddComponent<AudioSource>();
        source.clip = pickupSound;
        source.volume = pickupVolume;
        source.pitch = randomPitch;
        source.spatialBlend = 0f;
        source.playOnAwake = false;
        if (sfxMixerGroup != null)
            source.outputAudioMixerGroup = sfxMixerGroup;

        source.Play();

        float destroyDelay = pickupSound.length / Mathf.Max(0.01f, Mathf.Abs(randomPitch));
        Destroy(soundGO, destroyDelay + 0.05f);
    }

    ItemType GetRandomDrop()
    {
        // GUARANTEE: Crystal (30 kol vždy)
        if (sinceCrystal >= crystalGuarantee)
        {
            // The Crystal guarantee is checked first: once 30 drops pass without a Crystal, the
            // next drop is a Crystal and both counters reset.
            sinceCrystal = 0;
            sinceOpal = 0;
            return ItemType.Crystal;
        }

        // GUARANTEE: Opal (20 kol vždy)
        if (sinceOpal >= opalGuarantee)
        {
            // After 20 counted drops without Opal, Amethyst or Crystal, the next drop is an Opal.
            sinceOpal = 0;
            return ItemType.Opal;
        }

        // Integer Random.Range excludes the maximum, so roll runs from 0 to 99 and each band is a
        // percentage: Copper 35, Silver 25, Gold 20, then the rare ones.
        int roll = Random.Range(0, 100);

        // 🪙🥈🥇 BĚŽNÉ MINERÁLY
        if (roll < 35)
        {
            sinceOpal++;
            sinceCrystal++;
            return ItemType.Copper;
        }
        else if (roll < 60)
        {
            sinceOpal++;
            sinceCrystal++;
            return ItemType.Silver;
        }
        else if (roll < 80)
        {
            sinceOpal++;
            sinceCrystal++;
            return ItemType.Gold;
        }

        // 💎 VZÁCNÉ MINERÁLY
        else if (roll < 90)
        {
            // Amethyst also resets the Opal counter.
            sinceOpal = 0;
            sinceCrystal++;
            return ItemType.Amethyst;   // 10%
        }
        else if (roll < 97)
        {
            sinceOpal = 0;
            sinceCrystal++;
            return ItemType.Opal;       // 7%
        }
        else
        {
            sinceOpal = 0;
            sinceCrystal = 0;
            return ItemType.Crystal;    // 3%
        }
    }
}
