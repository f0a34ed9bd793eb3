/*
 * Awake builds the five managers, sets up the level and player ones, subscribes to the lives and
 * game-over events, then loads the level at _levelIndex. Each frame polls input first.
 * EventManager runs the handlers of the resulting direction events at once. Core then restarts the
 * current level if the game-over flag is set, or moves on if the goal cell holds a player. Each
 * level change is _ResetLevel followed by _LoadLevel. ItemManager subscribes in UpdateData and
 * unsubscribes in Reset, so keeping that pair leaves one pickup handler.
 */
using UnityEngine;

/// <summary>
/// The game's start: creates the managers, loads the levels in turn, shows the lives, and restarts
/// the level on game over or moves on when a player stands on the goal.
/// </summary>
public class Core : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently created Core; the tests reach the managers
    /// through it.
    /// </summary>
    public static Core Instance;

    private LevelManager _levelManager;
    private PlayerManager _playerManager;
    private RhythmManager _rhythmManager;
    private ItemManager _itemManager;
    private InputManager _inputManager;

    private string[] _levelNames = { "Level1", "Level2" };
    private int _levelIndex;
    private bool _isGameOver;

    public LevelManager GetLevelManager()
    {
        return _levelManager;
    }

    public RhythmManager GetRhythmManager()
    {
        return _rhythmManager;
    }

    public ItemManager GetItemManager()
    {
        return _itemManager;
    }

    private void Awake()
    {
        Instance = this;
        _levelManager = new LevelManager();
        _playerManager = new PlayerManager();
        _rhythmManager = new RhythmManager();
        _itemManager = new ItemManager();
        _inputManager = new InputManager();
        _levelManager.Setup();
        _playerManager.Setup();
        EventManager.StartListening("UpdateLivesUIEvent", _OnUpdateLivesUIEvent);
        EventManager.StartListening("GameOverEvent", _OnGameOverEvent);
        // The listeners are added before the load so that lives events raised during it are
        // logged; the tests expect lives 3 at start.
        _LoadLevel();
    }

    /// <summary>
    /// Level changes run here after the input, never inside the event that caused them.
    /// </summary>
    private void Update()
    {
        _inputManager.Update();
        var goal = _levelManager.GetGoalPosition();
        if (_isGameOver)
        {
            _ResetLevel();
            _LoadLevel();
        }
        else if (_levelManager.FloorPlanList[_levelManager.Convert2DArrayToArrayIndex(goal.x, goal.y)].OccupyingOwnerContains(Data.OccupyingOwner.Player))
        {
            Debug.Log("Core:: Level Complete");
            _ResetLevel();
            // With two names, finishing Level2 gives (1 + 1) % 2 = 0, which goes back to Level1.
            _levelIndex = (_levelIndex + 1) % _levelNames.Length;
            _LoadLevel();
        }
    }

    private void OnDestroy()
    {
        // EventManager is static, so its handlers outlive this object unless they are removed
        // here.
        _ResetLevel();
        EventManager.StopListening("UpdateLivesUIEvent", _OnUpdateLivesUIEvent);
        EventManager.StopListening("GameOverEvent", _OnGameOverEvent);
    }

    private void _LoadLevel()
    {
        _isGameOver = false;
        var levelObject = Resources.Load<LevelObject>(_levelNames[_levelIndex]);
        Debug.Log("Core:: Loading " + levelObject.name);
        _levelManager.UpdateData(levelObject);
        _itemManager.UpdateData(levelObject);
        _playerManager.UpdateData(levelObject);
    }

    private void _ResetLevel()
    {
        _playerManager.Reset();
        _levelManager.Reset();
        _itemManager.Reset();
    }

    private void _OnUpdateLivesUIEvent(object arg0)
    {
        var updateLivesUIEvent = (UpdateLivesUIEvent)arg0;
        Debug.Log($"Core:: {updateLivesUIEvent.PlayerType} player lives: {updateLivesUIEvent.LivesLeft}");
        // Only exactly zero raises PlayerDiedEvent.
        if (updateLivesUIEvent.LivesLeft == 0)
        {
            Debug.Log($"Core:: {updateLivesUIEvent.PlayerType} player died");
            EventManager.TriggerEvent("PlayerDiedEvent", new PlayerDiedEvent(updateLivesUIEvent.PlayerType));
        }
    }

    private void _OnGameOverEvent(object arg0)
    {
        Debug.Log("Core:: Game Over");
        _isGameOver = true;
    }
}
