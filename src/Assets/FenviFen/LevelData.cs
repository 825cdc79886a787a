/*
 * Stores a level as a Unity asset: grid size, starting layout, card lists, messages, and the rules
 * for winning and losing. An Evaluate call seeds a shared accumulator from the chosen
 * ResolutionLogic, stores the game controller, then invokes a UnityEvent whose listeners can call
 * the public Is* checks. Each check reads one board cell and folds its boolean in through
 * ApplyLogic, also adding passing conditions to the list returned to the caller. The Is* checks
 * rely on state set by the latest Evaluate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;


namespace Assets.FenviFen
{
    public class LevelData : ScriptableObject
    {
        [Header("Level definiton")]
        public Vector2Int GridSize;
        [SerializeField]
        public List<DefaultLayoutPositionDto> DefaultLayout;
        public bool PlayerCardsRandomize;
        [SerializeField]
        public List<CardData> PlayerCards;
        public bool DeckCardsRandomize;
        [SerializeField]
        public List<CardData> DeckCards;

        [Header("Level description")]
        public bool IsTutorial;
        [TextArea]
        public string LevelStartMessage;
        [TextArea]
        public string LevelWinMessage;
        [TextArea]
        public string LevelLossMessage;
        [TextArea]
        public string BeforeLevelMessage;
        [TextArea]
        public string AfterLevelMessage;
        public string LossSoundEffect;


        [Header("End condition")]
        public ResolutionLogic WinLogic;
        public ResolutionLogic LossLogic;

        public UnityEvent WinCondition;
        public UnityEvent LossCondition;

        /// <summary>
        /// Evaluation state shared between EvaluateWin/EvaluateLoss and the Is* checks.
        /// </summary>
        [HideInInspector]
        private GameController gameController;
        [HideInInspector]
        private bool result;
        [HideInInspector]
        private ResolutionLogic resolutionLogic;
        [HideInInspector]
        private List<LevelCondition> conditions;

        /// <summary>
        /// Unity calls this when inspector values change; it labels each layout entry with its
        /// coordinate and, if set, the card name. An invalid grid size stops it before relabelling.
        /// </summary>
        void OnValidate()
        {
            if (GridSize.x <= 0 || GridSize.y <= 0)
            {
                Debug.LogError("Both x and y values of 'GridSize' has to be greather then 0");
                return;
            }

            foreach (var item in DefaultLayout)
            {
                if (item.Card == null)
                    item.Name = $"{item.Coord}";
                else
                    item.Name = $"{item.Coord} -> {item.Card.name}";
            }
        }

        public bool EvaluateWin(GameController game, out List<LevelCondition> usedConditions)
        {
            usedConditions = new List<LevelCondition>();
            conditions = usedConditions;
            // Seed with the identity of the fold: true for AND, so one failing check fails it, and
            // false for OR, so one passing check passes it. With no checks run, AllConditions
            // gives true and AnyCondition false.
            result = WinLogic switch
            {
                ResolutionLogic.AllConditions => true,
                ResolutionLogic.AnyCondition => false,
                _ => throw new NotImplementedException(),
            };
            resolutionLogic = WinLogic;
            gameController = game;
            // Listeners run synchronously, so the checks they call are folded into result before
            // it is returned.
            WinCondition?.Invoke();
            return result;
        }

        /// <summary>
        /// Same flow as EvaluateWin with LossLogic and LossCondition; it overwrites the shared
        /// state.
        /// </summary>
        public bool EvaluateLoss(GameController game, out List<LevelCondition> usedConditions)
        {
            usedConditions = new List<LevelCondition>();
            conditions = usedConditions;
            result = LossLogic switch
            {
                ResolutionLogic.AllConditions => true,
                ResolutionLogic.AnyCondition => false,
                _ => throw new NotImplementedException(),
            };
            resolutionLogic = LossLogic;
            gameController = game;
            LossCondition?.Invoke();
            return result;
        }

        /// <summary>
        /// Records the condition only when its check passed, then folds the value in. Example with
        /// AllConditions: seed true, checks true then false give true, then false; the out list
        /// holds only the first condition.
        /// </summary>
        private void ApplyLogic(bool value, LevelCondition levelCondition)
        {
            if (value)
                conditions.Add(levelCondition);

            switch (resolutionLogic)
            {
                case ResolutionLogic.AllConditions:
                    result &= value;
                    break;
                case ResolutionLogic.AnyCondition:
                    result |= value;
                    break;
            }
        }

        public void IsEmpty(LevelCondition levelCondition)
        {
            // A null from the controller's indexer counts as an empty cell.
            var value = gameController[levelCondition.Coords] == null;
            ApplyLogic(value, levelCondition);
        }

        public void IsNotEmpty(LevelCondition levelCondition)
        {
            var value = gameController[levelCondition.Coords] != null;
            ApplyLogic(value, levelCondition);
        }

        public void IsCard(LevelCondition levelCondition)
        {
            // The null test comes first so CardData is read only on an occupied cell.
            var value = gameController[levelCondition.Coords] != null &&
                gameController[levelCondition.Coords].CardData == levelCondition.Card;
            ApplyLogic(value, levelCondition);
        }

        public void IsNotCard(LevelCondition levelCondition)
        {
            // Exact negation of IsCard: an empty cell or a different card passes.
            var value = gameController[levelCondition.Coords] == null ||
                gameController[levelCondition.Coords].CardData != levelCondition.Card;
            ApplyLogic(value, levelCondition);
        }

        public void IsPlayerCard(LevelCondition levelCondition)
        {
            var value = gameController[levelCondition.Coords] != null &&
                gameController[levelCondition.Coords].CardData == levelCondition.Card &&
                gameController[levelCondition.Coords].IsPlayer;
            ApplyLogic(value, levelCondition);
        }

        public void IsEnemyCard(LevelCondition levelCondition)
        {
            var value = gameController[levelCondition.Coords] != null &&
                gameController[levelCondition.Coords].CardData == levelCondition.Card &&
                !gameController[levelCondition.Coords].IsPlayer;
            ApplyLogic(value, levelCondition);
        }

        public void IsNotPlayerCard(LevelCondition levelCondition)
        {
            // Negation of IsPlayerCard: an empty cell, another card, or this card without IsPlayer
            // passes.
            var value = gameController[levelCondition.Coords] == null ||
                gameController[levelCondition.Coords].CardData != levelCondition.Card ||
                !gameController[levelCondition.Coords].IsPlayer;
            ApplyLogic(value, levelCondition);
        }

        public void IsNotEnemyCard(LevelCondition levelCondition)
        {
            // Negation of IsEnemyCard: an empty cell, another card, or a card with IsPlayer set
            // passes.
            var value = gameController[levelCondition.Coords] == null ||
                gameController[levelCondition.Coords].CardData != levelCondition.Card ||
                gameController[levelCondition.Coords].IsPlayer;

            ApplyLogic(value, levelCondition);
        }

        /// <summary>
        /// Editor menu action that rebuilds DefaultLayout with one entry per cell, keeping existing
        /// entries whose coordinate is inside the grid and dropping the rest.
        /// </summary>
        [ContextMenu("RegenerateGrid")]
        public void RegenerateGrid()
        {
            if (GridSize.x <= 0 || GridSize.y <= 0)
            {
                Debug.LogError("Both x and y values of 'GridSize' has to be greather then 0");
                return;
            }

            if (DefaultLayout == null) DefaultLayout = new List<DefaultLayoutPositionDto>();

            // Duplicate coordinates in the old layout make ToDictionary throw ArgumentException.
            var dict = DefaultLayout.ToDictionary(x => x.Coord);

            DefaultLayout = new List<DefaultLayoutPositionDto>(GridSize.x * GridSize.y);

            // Fills in x-major order: GridSize (2,3) gives (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
            for (int i = 0; i < GridSize.x; i++)
                for (int j = 0; j < GridSize.y; j++)
                {
                    var curr = new Vector2Int(i, j);
                    if (dict.ContainsKey(curr))
                        DefaultLayout.Add(dict[curr]);
                    else DefaultLayout.Add(new DefaultLayoutPositionDto
                    {
                        Name = curr.ToString(),
                        Card = null,
                        Coord = curr
                    });
                }
        }
    }
}
