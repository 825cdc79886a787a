/*
 * Drives the player marker on the level map, keeping progress in the persistent MovingData. Start
 * restores progress from the save, begins at the map start, or resumes an earlier visit, then
 * places the marker, sets point sprites, draws dashed edges and shows the level text. Clicks from
 * map points move the marker forward one step to an unplayed neighbour or back to a visited one,
 * animated with DOTween and step sounds. The play button loads the current point's scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[ExecuteAfter(typeof(MapHolder))]
public class PlayerMoving : MonoBehaviour
{
    public MapHolder map;
    public Image player;
    public Button playButton;
    public Image fogOfWar;
    private Sequence moveSequence;

    public MovingData data;

    private Vector3 camOffset { get => data.camOffset; set => data.camOffset = value; }
    /// <summary>
    /// Points are stored by their index in map.MapPoints, so that list order must stay the same
    /// between visits; a point not in the list is stored as -1.
    /// </summary>
    private MapPoint Current { get => map.MapPoints[data.current]; set => data.current = map.MapPoints.IndexOf(value); }
    private IEnumerable<MapPoint> BeenThere => data.beenThere.Select(i => map.MapPoints[i]);
    /// <summary>
    /// Revisits append the index again; the lookups here only use Contains and distance ordering,
    /// which repeats do not change.
    /// </summary>
    private void WasHere(MapPoint mp) => data.beenThere.Add(map.MapPoints.IndexOf(mp));

    [Min(0.01f)]
    public float duration = 1f;
    [Min(0)]
    public float spaceLength = 10f;
    [Header("Lines")]
    public Material inactiveLine;
    public Material activeLine;
    public Image lineSegment;
    public Transform linesParent;
    public string[] stepsSounds;
    public SFXManager sfxManager;
    public TextMeshProUGUI levelText;
    public bool textUnderLevel;

    private void Start()
    {
        playButton.onClick.AddListener(() => MoveToNextScene());

        FetchData();
        // started lives in the persistent MovingData, so only the first map visit reads the save;
        // later visits resume where the marker was left.
        if (!data.started)
        {
            if (!LoadSaved())
            {
                Current = map.start;
                WasHere(Current);
            }
            else
            {
                // The fog is hidden whenever there is progress to show, whether it comes from the
                // save or from an earlier visit.
                DeactivateFogOfWar();
            }

            data.started = true;
        }
        else
        {
            DeactivateFogOfWar();
        }

        // Placement, sprites and lines all read Current, so they must run after the state above is
        // settled.
        player.transform.position = PosOfCurrent();

        SetImages();
        AddLines();

        ShowText(null, null);
    }

    private void DeactivateFogOfWar()
    {
        if (fogOfWar != null)
        {
            fogOfWar.gameObject.SetActive(false);
        }
    }

    /// <returns>Whether <see cref="data"/> got at least one level .</returns>
    private bool LoadSaved()
    {
        var autoSave = GameController.LoadSave();
        if (!autoSave.IsPrepared)
        {
            autoSave.Prepare();
        }

        var finished = autoSave.Levels.Where(L => L.LevelFinished);
        if (finished.Count() == 0)
        {
            return false;
        }

        // The marker goes to the finished level farthest from the start, and with equal distances
        // the lower index wins. For example, finished points at distances 2, 3 and 3 leave it on
        // the first point at 3. If no map point matches a finished level, it stays at index 0
        // while still returning true.
        var maxDist = -1;
        var maxIndex = 0;
        for (int i = 0; i < map.MapPoints.Count; i++)
        {
            LevelSaveDto level;
            // Save entries are matched to points by the name of their level data.
            bool found = autoSave.LevelsMapped.TryGetValue(map.MapPoints[i].data.name, out level);
            if (found && level.LevelFinished)
            {
                if (maxDist < map.MapPoints[i].distanceFromStart)
                {
                    maxDist = map.MapPoints[i].distanceFromStart;
                    maxIndex = i;
                }

                data.beenThere.Add(i);
            }
        }
        data.current = maxIndex;
        // canMove allows one forward step from the restored point.
        data.canMove = true;

        return true;
    }

    private void FetchData()
    {
        data = GameObject.FindGameObjectsWithTag("data").Select(o => o.GetComponent<MovingData>()).FirstOrDefault(md => md.real);
    }

    private Vector3 PosOfCurrent()
    {
        // Lifts the marker by half its scaled height, so it sits above the point instead of
        // centred on it.
        return Current.transform.position + new Vector3(0, player.GetComponent<RectTransform>().rect.height * player.transform.localScale.y / 2);
    }

    private bool IsOnPath(int i)
    {
        return data.current == i || data.beenThere.Contains(i);
    }

    private void AddLines()
    {
        // j starts at i, so each pair is tested once, using the edge list of the lower-index
        // point. A line is drawn active only when both ends are the current point or visited
        // points.
        for (int i = 0; i < map.MapPoints.Count; i++)
        {
            var isOnPath = IsOnPath(i);
            for (int j = i; j < map.MapPoints.Count; j++)
            {
                if (CanFollowTo(map.MapPoints[i], map.MapPoints[j]))
                {
                    var m = isOnPath && IsOnPath(j) ? activeLine : inactiveLine;
                    AddLine(map.MapPoints[i], map.MapPoints[j], m);
                }
            }
        }
    }

    private void AddLine(MapPoint f, MapPoint s, Material m)
    {
        AddLine(f.transform.position, s.transform.position, m);
    }

    private void AddLine(Vector3 f, Vector3 s, Material m)
    {
        // Segments of the scaled segment height are centred at spaceLength + length/2 and then
        // every spaceLength + length. For example, length 10, spaceLength 10 and distance 100
        // place five segments at 15, 35, 55, 75 and 95.
        var length = (lineSegment.transform as RectTransform).rect.height * lineSegment.transform.localScale.y;
        // LookRotation with forward as Z turns each segment's up axis toward the far end.
        var rotation = Quaternion.LookRotation(Vector3.forward, s - f);
        var path = (s - f).normalized;
        var distance = Vector3.Distance(f, s);
        for (float l = spaceLength + length / 2; l < distance; l += spaceLength + length)
        {
            var lineSeg = Instantiate(lineSegment, linesParent.transform);
            lineSeg.transform.position = f + path * l;
            lineSeg.transform.rotation = rotation;
            lineSeg.material = m;
        }
    }

    private bool IsCurrentLast(MapPoint current = null)
    {
        if (current == null)
        {
            current = Current;
        }
        // A point counts as last when it is the visited point with the greatest distance from the
        // start; among equal distances, the one recorded first wins.
        return BeenThere.OrderByDescending(x => x.distanceFromStart).FirstOrDefault() == current;
    }

    public void Clicked(MapPoint mp)
    {
        if (CanFollowTo(Current, mp))
        {
            // Stepping back to a visited neighbour is always allowed and leaves canMove unchanged.
            if (BeenThere.Contains(mp))
            {
                GoTo(mp, true);
            }
            else if (data.canMove && mp.distanceFromStart > Current.distanceFromStart && IsCurrentLast())
            {
                // A forward step needs a move left, a neighbour farther from the start, and the
                // marker standing on its farthest visited point.
                GoTo(mp, false);
            }
        }
    }

    public void PointerEntered(MapPoint mp)
    {
        // Hovering shows the text of a visited point, or of a farther neighbour while a move is
        // left; for the neighbour, the edge is looked up from the hovered point's side.
        if (BeenThere.Contains(mp) || (data.canMove && mp.distanceFromStart > Current.distanceFromStart && CanFollowTo(mp, Current)))
        {
            ShowText(null, mp);
        }
    }

    public void PointerExited(MapPoint mp)
    {
        // Leaving any point restores the current point's text.
        ShowText(null, null);
    }

    private void GoTo(MapPoint point, bool back)
    {
        // The play button stays off until 60 percent of the walk has passed, using an inner
        // sequence joined in parallel with the move.
        playButton.interactable = false;
        if (!back)
        {
            // A forward step spends the move, so another forward step needs canMove set again.
            data.canMove = false;
        }

        // The empty string blanks the label during the walk; the final message is shown once the
        // sequence completes.
        ShowText(string.Empty, null);

        // Current must change before SetImages and PosOfCurrent, because both read it.
        Current = point;
        WasHere(Current);
        SetImages();
        StartCoroutine(PlayStepSounds());

        moveSequence = DOTween.Sequence().Append(player.transform.DOMove(PosOfCurrent(), duration)).Join(DOTween.Sequence().AppendInterval(duration * 0.6f).OnComplete(() =>
        {
            playButton.interactable = true;
        })).OnComplete(() =>
        {
            ShowText();
            moveSequence = null;
        });
    }

    private IEnumerator PlayStepSounds()
    {
        if (stepsSounds.Length == 0)
        {
            Debug.LogWarning("No step sounds supplied in map");
            yield break;
        }

        float sum = 0;
        int i = 0;
        // Plays step clips in turn until their total length covers the walk; a clip missing from
        // the manager is skipped, and when none of them is there the walk stays silent.
        while (sum < duration)
        {
            // For example, with duration 1 and clips of 0.4 seconds, three clips play and the loop
            // ends after 1.2 seconds; i wraps around stepsSounds.
            var clip = sfxManager.GetClipMeta(stepsSounds[i]);
            if (clip != null)
            {
                sfxManager.TriggerEffect(stepsSounds[i]);
                sum += clip.length;
                yield return new WaitForSeconds(clip.length);
            }
            i = (i + 1) % stepsSounds.Length;
            if (i == 0 && sum == 0) yield break;
        }
    }

    private void MoveToNextScene()
    {
        // The chosen level is handed over through InitByLevelData.fromMenu, and all DOTween tweens
        // are stopped before the scene changes.
        InitByLevelData.fromMenu = Current.data;
        DOTween.KillAll(false);
        SceneManager.LoadScene(Current.sceneName);
    }

    private void ShowText(string text = null, MapPoint mp = null)
    {
        var shownPoint = mp ?? Current;
        // Without explicit text, the after-level message is shown for the current point while a
        // move is left, or for a visited point that is not the farthest; in every other case the
        // before-level message is shown.
        text ??= (shownPoint == Current && data.canMove ||
                  !IsCurrentLast(shownPoint) && BeenThere.Contains(shownPoint))
                    ? shownPoint.data.AfterLevelMessage
                    : shownPoint.data.BeforeLevelMessage;
        levelText.text = text;
        if (textUnderLevel)
        {
            // Places the label below the point: down by the point's scaled height, then by half
            // the label's height.
            levelText.transform.position = shownPoint.transform.position
                - Vector3.up * (shownPoint.transform as RectTransform).rect.height * shownPoint.transform.localScale.y
                - Vector3.up * (levelText.transform as RectTransform).rect.height / 2;
        }
    }

    private void SetImages()
    {
        // Sprites are applied in layers, each overriding the one before: all points as not
        // selected, then visited points, then the current point, then farther neighbours when a
        // forward move is possible.
        void SetAll()
        {
            foreach (var p in map.MapPoints)
            {
                p.image.sprite = p.nonSelected;
            }
        }

        void SetNoLongerSelecteds()
        {
            foreach (var p in BeenThere)
            {
                p.image.sprite = p.noLongerSelected;
            }
        }

        void SetSelectables()
        {
            foreach (var p in map.MapPoints.Where(p => p.distanceFromStart > Current.distanceFromStart && CanFollowTo(Current, p)))
            {
                p.image.sprite = p.selectable;
            }
        }

        SetAll();
        SetNoLongerSelecteds();

        Current.image.sprite = Current.selected;
        if (data.canMove && IsCurrentLast())
        {
            SetSelectables();
        }
    }

    /// <summary>
    /// Returns true when any edge in from's list leads to to; only from's edge list is searched.
    /// </summary>
    private bool CanFollowTo(MapPoint from, MapPoint to)
    {
        foreach (var e in from.Edges)
        {
            if (e.FollowFrom(from) == to)
            {
                return true;
            }
        }

        return false;
    }
}
