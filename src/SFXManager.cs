/*
 * Plays named sound effects and sets music volume. Awake maps EffectRecords by Name and applies
 * the static MusicVolume to each music source. TriggerEffect looks up a record and starts a
 * coroutine that adds a temporary AudioSource, plays the clip until it ends or reaches the
 * record's EndAt time, and then destroys the source. EffectSourceCount caps how many such sources
 * exist at once, and OnEffectStart and OnEffectEnd bracket each playback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SFXRecord
{
    public string Name;
    [HideInInspector] public float Priority = 1;
    /// <summary>
    /// Playback time in seconds after which the clip is cut; positive infinity lets it play to its
    /// end.
    /// </summary>
    public float EndAt = float.PositiveInfinity;
    public AudioClip AudioClip;

    public void Init()
    {
        ResetBasic();
    }

    public AudioClip GetClip()
    {
        return AudioClip;
    }

    public void ResetBasic()
    {
        Priority = 1;
        EndAt = float.PositiveInfinity;
    }
}

public class SFXManager : MonoBehaviour
{
    [Min(1)] public int MaxEffectSourceCount = 16;
    public static float EffectVolume = 1;

    public static float MusicVolume = 0.31f;
    public List<AudioSource> MusicSources;

    [Min(0)] public float AudioSourceCleanCheckTime;
    [ReadOnly] public int EffectSourceCount;

    public List<SFXRecord> EffectRecords;

    private Dictionary<string, SFXRecord> _effectRecordsMapped;

    public event System.EventHandler<SFXRecord> OnEffectStart;
    public event System.EventHandler<SFXRecord> OnEffectEnd;

    private void Awake()
    {
        // ToDictionary throws on a duplicate or null name, so every record needs a unique Name.
        _effectRecordsMapped = EffectRecords.ToDictionary(x => x.Name, x => x);
        foreach (var musicSource in MusicSources) musicSource.volume = MusicVolume;
    }

    public AudioClip GetClipMeta(string key)
    {
        if (!_effectRecordsMapped.ContainsKey(key)) return null;

        return _effectRecordsMapped[key].GetClip();
    }

    public void TriggerEffect(string key)
    {
        if (!_effectRecordsMapped.ContainsKey(key)) return;

        var record = _effectRecordsMapped[key];
        var clip = record.GetClip();
        if (clip == null) return;

        // Triggers with an unknown key, no clip, or the cap already reached are dropped silently
        // rather than queued.
        if (EffectSourceCount < MaxEffectSourceCount) StartCoroutine(PlayEffectClip(record, clip));
    }

    IEnumerator PlayEffectClip(SFXRecord record, AudioClip clip)
    {
        OnEffectStart?.Invoke(this, record);
        // StartCoroutine runs this body up to the first yield immediately, so the counter rises
        // before TriggerEffect returns and triggers later in the same frame see it.
        EffectSourceCount += 1;
        var newSource = gameObject.AddComponent<AudioSource>();
        newSource.clip = clip;
        newSource.playOnAwake = false;
        // The static volume is read once per source, so changing EffectVolume affects only later
        // effects.
        newSource.volume = EffectVolume;
        newSource.Play();
        // The condition is checked once per frame, so the cut at EndAt is accurate only to a
        // frame.
        yield return new WaitUntil(() => !newSource.isPlaying || newSource.time >= record.EndAt);
        Destroy(newSource);
        EffectSourceCount -= 1;
        OnEffectEnd?.Invoke(this, record);
    }


    [ContextMenu("Sort records")]
    public void SortRecords()
    {
        // Highest Priority comes first, and ties keep their list order.
        EffectRecords = EffectRecords.OrderByDescending(x => x.Priority).ToList();
    }

    [ContextMenu("Reset record advanced settings")]
    public void ResetRecordBasicSettings()
    {
        foreach (var record in EffectRecords) record.ResetBasic();
    }
}
