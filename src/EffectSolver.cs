/*
 * Replays the game logic's effect results as timed animations on the card views of the grid, then
 * decides whether the level is won or lost. ApplyCombinations after a placement and ApplyEndTurn
 * at end of turn both run one coroutine. That coroutine freezes input, steps through the effects
 * using each handler's returned duration as the next wait, runs the end check and unfreezes. Views
 * per position come from AddCard and are cleared when a card dies or vanishes. A win or loss
 * stores reasons, saves, fades audio and loads the matching scene.
 */
using Assets.FenviFen;
using Assets.FenviFen.Enums;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EffectSolver : MonoBehaviour
{
    [Min(0)]
    public float timeBetweenEffects = 0.2f;
    public float backgroundChangeTime = 0.4f;
    public CardsCreator cardsCreator;
    public HandDeckController hand;
    /// <summary>
    /// Card view for each grid position; handlers look up the views named by an effect's From and
    /// To positions here, so a position must be added before an effect refers to it.
    /// </summary>
    GridDump<CardInnerLayout> cards;
    public string noActions = "you have no more actions available";
    public string allMenDead = "you have no men standing";
    public string questFailed = "you failed to fullfil the level task";
    public List<RaycastHandlerScript> disableOnUse;

    public GameController gameController;
    public CardInnerLayout cardPrefab;
    public GridCreator gridCreator;

    public Vector3 offsetOnSpawn;

    public SFXManager sfxManager;

    /// <summary>
    /// blink after some time
    /// </summary>
    public Blink activateOnFirstPlay;

    // setup in unity
    public Image background;
    Color backgroundUnfreezeColor;
    public Color backroundFreezeColor;
    public Transform fromDeadToHandStartingPos;

    public List<LevelData> finalLevels;

    private string lossScene = "LossScene";
    private string winScene = "WinScene";
    public string finalScene = "EndScene";
    
    public ParticlesRenderEffect defaultParticles;
    public List<ParticlesRecord> elementParticles;
    private Dictionary<Element, ParticlesRenderEffect> elementParticlesDict;

    public Button endTurnButton;

    /*
     * after logic show we unfrozen slowly, the tween is stored in this variable
     * so we can stop the animation when new round started before the unfroze phase
     * finished
    */
    private Tween bgTween;

    public float waitBeforeUnfreeze = 0.5f;

    /// <summary>
    /// Wait carried to a later effect: IsCombination raises it and PlayAudio pushes the pending
    /// wait into it; ApplyLogicEffects takes it up at the start of the next iteration.
    /// </summary>
    private float futureWait;
    public Image combinationUnderShadow;
    public bool combinationShadowOn = true;
    public float combinationShadowSize = 0.2f;


    void Start()
    {
        cards = new GridDump<CardInnerLayout>(gameController.GridSize);
        backgroundUnfreezeColor = background.color;

        elementParticlesDict = new Dictionary<Element, ParticlesRenderEffect>();
        // Dictionary.Add throws on a repeated key, so each element may appear only once in
        // elementParticles.
        elementParticles.ForEach(pr =>
        {
            elementParticlesDict.Add(pr.element, pr.render);
        });
    }


    public void AddCard(CardInnerLayout cil, Vector2Int pos)
    {
        cards[pos] = cil;
    }


    private bool Frozen { get; set; }
    public void Freeze(bool value)
    {
        // Acts only when the state actually changes, so repeated calls with the same value do not
        // restart the background fade.
        if (Frozen == !value)
        {
            Frozen = value;
            if (!endTurnButton.IsDestroyed())
            {
                endTurnButton.interactable = !value;
            }
            foreach (var button in disableOnUse)
            {
                button.CardsInteractable = !value;
            }
            if (value)
            {
                bgTween?.Kill();
                bgTween = background.DOColor(backroundFreezeColor, backgroundChangeTime);
            }
            else
            {
                bgTween.Kill();
                bgTween = background.DOColor(backgroundUnfreezeColor, backgroundChangeTime);
            }
        }
    }

    /// <summary>
    /// After a placement's effects the end step only starts the first-play blink, delayed by
    /// waitBeforeUnfreeze.
    /// </summary>
    public IEnumerator ApplyCombinations(IEnumerable<EffectResult> effects) => ApplyLogicEffects(effects, _ =>
    {
        Blinking(waitBeforeUnfreeze);
    });

    /// <summary>
    /// At end of turn a win or loss ends the level; otherwise a list of only null entries is
    /// checked for the player having no moves left.
    /// </summary>
    public IEnumerator ApplyEndTurn(IEnumerable<EffectResult> effects) => ApplyLogicEffects(effects, _ =>
    {
        if (!CheckEnd())
        {
            CheckNoEffects(effects);
        }
    });

    private IEnumerator ApplyLogicEffects(IEnumerable<EffectResult> effects, System.Action<IEnumerable<EffectResult>> end)
    {
        Freeze(true);
        gridCreator.OnlyUnsetAvailables();
        // Each handler returns its animation time, which is waited at the start of the next
        // iteration: with timeBetweenEffects 0.2, UpdateAttack then UpdateDefense starts the
        // second 0.2 s after the first, and the last effect's time is not waited.
        float waitAtEnd = 0;
        foreach (var ef in effects)
        {
            yield return new WaitForSeconds(waitAtEnd);
            waitAtEnd = futureWait;
            futureWait = 0;
            if (ef != null)
            {
                if (ef.Type == EffectResultType.BasicAttackDamage ||
                    ef.Type == EffectResultType.DeadByBasicAttack)
                {
                    // Basic attack effects wait an extra half interval before starting, 0.1 s with
                    // the default 0.2.
                    yield return new WaitForSeconds(timeBetweenEffects / 2);
                }

                switch (ef.Type)
                {
                    case EffectResultType.DrawCard:
                    case EffectResultType.MoveFromBoardToHand:
                    case EffectResultType.ProgressCombinationKnowledgeBase:
                        waitAtEnd += 0;
                        break;
                    case EffectResultType.LifeSpanOut:
                        waitAtEnd += LifespanOut(ef);
                        break;
                    case EffectResultType.UnknownOutOfDefence:
                        waitAtEnd += Vanish(ef);
                        break;
                    case EffectResultType.DeadByBasicAttack:
                        waitAtEnd += Die(ef);
                        break;
                    case EffectResultType.UpdateAttackValue:
                        waitAtEnd += UpdateAttack(ef);
                        break;
                    case EffectResultType.UpdateDefenceValue:
                        waitAtEnd += UpdateDefense(ef);
                        break;
                    case EffectResultType.ChangeCardData:
                        waitAtEnd += ChangeData(ef);
                        break;
                    case EffectResultType.UpdateOwn:
                        waitAtEnd += UpdateOwn(ef);
                        break;
                    case EffectResultType.IsCombination:
                        waitAtEnd += ChangeDataCombination(ef);
                        break;
                    case EffectResultType.BasicAttackDamage:
                        waitAtEnd += Attack(ef);
                        break;
                    case EffectResultType.MoveFromDeadPackToHand:
                        waitAtEnd += ReviveCard(ef);
                        break;
                    case EffectResultType.ProgressCardKnowledgeBase:
                        waitAtEnd += ProgressCardKnowladge(ef);
                        break;
                    case EffectResultType.PlayAudio:
                        PlayAudio(ef);
                        // Audio adds no time of its own: any pending wait moves on to futureWait,
                        // so the next effect starts together with the sound and that wait follows
                        // it.
                        futureWait = waitAtEnd;
                        waitAtEnd = 0;
                        break;
                    case EffectResultType.LifeSpanUpdated:
                        waitAtEnd += LifespanChange(ef);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        // The end check runs before the unfreeze delay, so a win or loss starts its scene change
        // while the board is still frozen.
        end(effects);
        yield return new WaitForSeconds(waitBeforeUnfreeze);
        gridCreator.SetAndUnsetAvailables(gameController);
        Freeze(false);
    }
    private void PlayAudio(EffectResult effect)
    {
        StartCoroutine(PlayAudio_Coroutine());
        IEnumerator PlayAudio_Coroutine()
        {
            // Several clips can be queued in one key separated by '|'; they play in turn, each
            // waiting its clip length, and unknown keys are logged and skipped without delay. Its
            // own coroutine keeps the effect loop from waiting on the audio.
            var keys = effect.AudioKey.Split('|');
            foreach (var key in keys)
            {
                var clip = sfxManager.GetClipMeta(key);
                if (clip != null)
                {
                    sfxManager.TriggerEffect(key);
                    yield return new WaitForSeconds(clip.length);
                }
                else
                {
                    Debug.LogWarning(
                        $"audio clip of name '{key}' is not known for SFXManager\n" +
                        $" - whole audio request = '{effect.AudioKey}' ");
                }
            }
        }
    }

    private float UpdateAttack(EffectResult effect)
    {
        cards[effect.To.Value].ChangingAttack(timeBetweenEffects, effect.AffectedCard);
        return timeBetweenEffects;
    }
    private float UpdateDefense(EffectResult effect)
    {
        cards[effect.To.Value].ChangingDefense(timeBetweenEffects, effect.AffectedCard);
        return timeBetweenEffects;
    }
    private float UpdateOwn(EffectResult ef)
    {
        // The new owner is read from the instance the view's card script already holds.
        cards[ef.To.Value].ChangeOwn(cards[ef.To.Value].cardScript.Instance.IsPlayer, timeBetweenEffects);
        return timeBetweenEffects;
    }
    private float ProgressCardKnowladge(EffectResult effect)
    {
        //change all cards of same card data as effect said to
        var count = 0;
        // Updates every card view in the scene whose data matches the newly known card, not only
        // those on the grid.
        foreach (var cil in FindObjectsOfType<CardInnerLayout>().Where(c => c.cardScript.Instance.CardData == effect.KnownCard.Key))
        {
            count++;
            cil.SwapTexture(cil.cardScript.Instance, effect.KnownCard, timeBetweenEffects);
        }
        // Time grows with the number of swapped views, capped at three: 1 view gives 0.33 s, 5
        // views give 0.99 s.
        return 0.33f * Mathf.Min(count, 3);
    }

    private float ReviveCard(EffectResult effect)
    {
        // The revived card is built under this object and starts from fromDeadToHandStartingPos
        // before the hand animates it into a new holder.
        var card = cardsCreator.Create(effect.AffectedCard, transform);
        card.transform.position = fromDeadToHandStartingPos.position;
        hand.BackToHand(card.cardScript, timeBetweenEffects, createHolder: true);
        return timeBetweenEffects;
    }

    private void Blinking(float startAfter)
    {
        if (activateOnFirstPlay != null)
        {
            activateOnFirstPlay.StartRoutine(startAfter);
        }
    }
    private bool CheckNoEffects(IEnumerable<EffectResult> effects)
    {
        if (CheckEnd())
        {
            return true;
        }
        else
        {
            // An empty list is no dead end; only a list whose entries are all null, such as the
            // end-turn placeholder alone, leads to the no-actions loss when the hand is empty or
            // no position accepts a card.
            if (effects.Count() == 0)
            {
                return false;
            }
            else if (effects.Where(x => x != null).Count() == 0)
            {
                if (gameController.PlayerHand.Count == 0 || gameController.AllowedPositionForMoveFromHand().Count() == 0)
                {

                    InitByLevelData.lossReasons = new List<string>() { noActions };
                    LoadScene(lossScene);
                    return true;
                }
            }


        }


        return false;
    }
    private float Attack(EffectResult effect)
    {

        StartCoroutine(ShowAttackZone(cards[effect.From.Value].cardScript));

        // Sibling indexes are saved so each card returns to its draw order once its own animation
        // completes.
        var ord1 = cards[effect.From.Value].transform.GetSiblingIndex();
        var ord2 = cards[effect.To.Value].transform.GetSiblingIndex();
        StartCoroutine(CardsOrdering());
        cards[effect.From.Value].Attacking(timeBetweenEffects, cards[effect.To.Value].transform.position, timeBetweenEffects / 4).
            OnComplete(() => cards[effect.From.Value].transform.SetSiblingIndex(ord1));
        cards[effect.To.Value].Attacked(timeBetweenEffects, timeBetweenEffects / 4).
            OnComplete(() => cards[effect.To.Value].transform.SetSiblingIndex(ord2));
        // UpdateDefense also animates the target's new defence and returns timeBetweenEffects, so
        // the result is 1.25 intervals, 0.25 s for 0.2.
        var result = Mathf.Max(timeBetweenEffects * 5 / 4, UpdateDefense(effect));
        // Particles follow the attacker's element, falling back to defaultParticles for elements
        // without a record.
        var part = elementParticlesDict.GetValueOrDefault(cards[effect.From.Value].cardScript.Instance.CardData.Element, defaultParticles);
        StartCoroutine(Particles());
        return result;
        IEnumerator CardsOrdering()
        {
            //don't ask why it's necesseray
            cards[effect.To.Value].transform.SetAsLastSibling();
            yield return new WaitForEndOfFrame();
            cards[effect.From.Value].transform.SetAsLastSibling();
        }
        IEnumerator Particles()
        {
            var time = timeBetweenEffects * 1/4;
            yield return new WaitForSeconds(time);
            // Particles start a quarter interval in and last until the attack's total time ends,
            // 0.05 s then 0.2 s for an interval of 0.2.
            part.StartForImage(cards[effect.To.Value].particlesImage, result - time);
        }
    }
    private IEnumerator ShowAttackZone(CardScript cs)
    {
        cs.ShowAttackArea(gridCreator);
        yield return new WaitForSeconds(timeBetweenEffects * 2 * 0.99f);
        cs.HideAttackArea(gridCreator);
    }
    private float ChangeDataCombination(EffectResult effect)
    {
        var hilightMultiply = 1;
        var effectAffectTime = timeBetweenEffects * hilightMultiply;
        var pauseTime = timeBetweenEffects * 2 - effectAffectTime / 2;
        // Any move still running on either card is completed first, so the highlight starts from
        // the final pose and its sequence replaces the move in MoveSequence.
        cards[effect.From.Value].cardScript.MoveSequence?.Complete();
        cards[effect.To.Value].cardScript.MoveSequence?.Complete();
        cards[effect.From.Value].cardScript.MoveSequence = cards[effect.From.Value].Highlight(effectAffectTime, pauseTime);
        cards[effect.To.Value].cardScript.MoveSequence = cards[effect.To.Value].Highlight(effectAffectTime, pauseTime);
        // Defers half the highlight time to the following effect through futureWait, keeping the
        // larger of any value already pending.
        this.futureWait = Mathf.Max(this.futureWait, effectAffectTime / 2);
        if (combinationShadowOn)
        {
            var tile = gridCreator[effect.From.Value];
            var cus = Instantiate(combinationUnderShadow, tile.transform);
            cus.transform.position = cards[effect.From.Value].transform.position;
            // Placed first among the tile's children so it draws before them.
            cus.transform.SetAsFirstSibling();
            // The shadow spans the tile image enlarged by combinationShadowSize on each side: 0.2
            // on a 100-unit image gives a scale of 1.4.
            var scaleX = (combinationShadowSize* 2 + 1) * tile.image.Size().x / 100;
            var scaleY = (combinationShadowSize * 2 + 1) * tile.image.Size().y / 100;
            cus.transform.localScale = new Vector3(scaleX, scaleY);
            var targetPosition = cards[effect.To.Value].transform.position;
            Sequence sequence = DOTween.Sequence();
            sequence.
                Append(cus.transform.DOMove(targetPosition, timeBetweenEffects * 0.99f)).
                OnComplete(() => Destroy(cus.gameObject));
        }
        return timeBetweenEffects;
    }
    private float ChangeData(EffectResult effect)
    {
        // Without a To position the effect is logged and skipped with no wait.
        if (effect.To == null)
        {
            Debug.LogError($"for effect of type {effect.Type} is unset variable To");
            return 0;
        }
        cards[effect.To.Value].cardScript.Instance = effect.AffectedCard;
        cards[effect.To.Value].UpdateProperties(effect.AffectedCard, gameController.CardKnowledge[effect.AffectedCard.CardData], timeBetweenEffects);
        return timeBetweenEffects;
    }
    private float Die(EffectResult effect)
    {
        sfxManager.TriggerEffect("kill_card");

        cards[effect.From.Value].Die(time: timeBetweenEffects);
        FreePos(effect.From.Value);
        return timeBetweenEffects;
    }
    private float Vanish(EffectResult effect)
    {
        sfxManager.TriggerEffect("kill_card");

        cards[effect.From.Value].Vanish(time: timeBetweenEffects);
        FreePos(effect.From.Value);
        return timeBetweenEffects;
    }
    private void FreePos(Vector2Int pos)
    {
        cards[pos] = null;
        gridCreator[pos].Free();
    }

    private float LifespanOut(EffectResult effect)
    {
        sfxManager.TriggerEffect("kill_card");
        // Lifespan change and death animate together over two thirds of an interval while the loop
        // waits four thirds, 0.133 s and 0.267 s for 0.2.
        cards[effect.From.Value].ChangingLifespan(timeBetweenEffects * 2f / 3, effect.AffectedCard);
        cards[effect.From.Value].Die(time: timeBetweenEffects * 2 / 3);

        FreePos(effect.From.Value);
        return timeBetweenEffects * 4 / 3;
    }
    private float LifespanChange(EffectResult effect)
    {
        cards[effect.From.Value].ChangingLifespan(timeBetweenEffects * 2f / 3, effect.AffectedCard);
        return timeBetweenEffects * 4 / 3;
    }
    private bool CheckEnd()
    {
        return CheckWin() || CheckLoss();
    }
    private bool CheckWin()
    {
        if (gameController.TestWin(out var result))
        {
            
            LoadScene(finalLevels.Contains(InitByLevelData.fromMenu) ? finalScene : winScene);
            var movingStorage = FindObjectOfType<MovingData>();
            if(movingStorage != null)
            {
                movingStorage.canMove = true;
            }
            return true;
        }
        return false;
    }
    private bool CheckLoss()
    {
        var reason = gameController.TestIsLoss(out var result);
        if (reason != LossReason.NotLoss)
        {
            // Loss reasons start with the messages of the met conditions; a dead-man or quest loss
            // appends its fixed message.
            InitByLevelData.lossReasons = result.Select(r => r.ConditionSuccessMessage).ToList();
            if (LossReason.DeadMan == reason)
            {
                InitByLevelData.lossReasons.Add(allMenDead);
            }
            else if (reason == LossReason.Quest)
            {
                InitByLevelData.lossReasons.Add(questFailed);
            }

            LoadScene(lossScene);
            return true;
        }
        return false;
    }
    public float waitBeforeSceneChange = 0.5f;
    bool sceneChanging;
    public AudioSource audioSource;
    void LoadScene(string name)
    {
        // Only the first scene change proceeds; later win, loss or no-action results in the same
        // scene are ignored.
        if(!sceneChanging)
        {
            sceneChanging = true;

            gameController.CreateNewSave(null, true);
            StartCoroutine(NextScene());
            IEnumerator NextScene()
            {
                // After a frame, input is frozen, music fades over waitBeforeSceneChange, and all
                // tweens are killed just before the new scene loads.
                yield return new WaitForEndOfFrame();
                Freeze(true);

                audioSource.DOFade(0, waitBeforeSceneChange);
                yield return new WaitForSeconds(waitBeforeSceneChange);
                DOTween.KillAll();
                SceneManager.LoadScene(name);
            }
        }
    }
}


/// <summary>
/// Inspector pair mapping an element to its particle effect; Start copies the list into a
/// dictionary used during attacks.
/// </summary>
[Serializable]
public class ParticlesRecord
{
    public Element element;
    public ParticlesRenderEffect render;
}
