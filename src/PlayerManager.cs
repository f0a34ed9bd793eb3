/*
 * Owns the white, black and mixed player objects and turns input and game events into moves,
 * merges, splits, life changes and game over. Setup fetches LevelManager and instantiates the
 * three player prefabs once. UpdateData then subscribes the handlers and places the players at the
 * level's spawn cells, so Setup must come first. Each direction handler computes a one-step
 * offset, set to zero at the grid edge, and passes it to _CheckAndMovePlayer. That method asks
 * LevelManager.CheckIsMoveAvailable and only then updates coordinates and world position. Reset
 * parks all three objects far away and unsubscribes the handlers.
 */
using UnityEngine;

public class PlayerManager
{
    private GameObject _whitePlayerGameObject;
    private GameObject _blackPlayerGameObject;
    private GameObject _mixedPlayerGameObject;

    private PlayerMonoObject _whitePlayer;
    private PlayerMonoObject _blackPlayer;
    private PlayerMonoObject _mixedPlayer;

    private LevelManager _levelManager;
    private LevelObject _levelObject;

    /// <summary>
    /// Far-off spot where players are parked between levels and where the mixed object waits until
    /// a merge.
    /// </summary>
    private Vector3 _pendingPosition = new Vector3(1000,1000,1000);

    /// <summary>
    /// Uniform scale of a visible player; the code hides a player by setting its scale to zero.
    /// </summary>
    private float _playerScale = 5f;

    /// <summary>
    /// The level manager is fetched before any player is placed; a null value is only logged.
    /// </summary>
    public void Setup()
    {
        _levelManager = Core.Instance.GetLevelManager();
        if (_levelManager == null)
        {
            Debug.Log("LEVEL MANAGER IS NULL");
        }
        _ResourcesLoad();
    }

    /// <summary>
    /// Handlers are subscribed before the players are created, so the UpdatePlayerLives events
    /// raised in _CreatePlayers already reach _OnUpdatePlayerLivesEvent. Reset unsubscribes them,
    /// pairing each UpdateData with one Reset.
    /// </summary>
    public void UpdateData(LevelObject levelObject)
    {
        _levelObject = levelObject;
        _SetupEvents();
        _CreatePlayers();
    }

    /// <summary>
    /// Scales are restored so white and black are visible and mixed is hidden for the next level;
    /// this needs the players created by Setup.
    /// </summary>
    public void Reset()
    {
        _levelObject = null;
        _blackPlayer.transform.position = _pendingPosition;
        _whitePlayer.transform.position = _pendingPosition;
        _mixedPlayer.transform.position = _pendingPosition;

        _whitePlayer.transform.localScale = Vector3.one * _playerScale;
        _blackPlayer.transform.localScale = Vector3.one * _playerScale;
        _mixedPlayer.transform.localScale = Vector3.zero;


        _TearDownEvents();
    }

    /// <summary>
    /// Setup sets each player to Alive with three lives. The lives event with value 0 then passes
    /// through UpdateLife, so the UI receives the current count. The mixed player gets (-1,-1) and
    /// stays parked.
    /// </summary>
    private void _CreatePlayers()
    {
        _whitePlayer.Setup(Data.PlayerType.White, _levelObject.WhitePlayerSpawnCoordinates);
        _MovePlayer(_whitePlayer, _levelObject.WhitePlayerSpawnCoordinates);
        EventManager.TriggerEvent("UpdatePlayerLives", new UpdatePlayerLivesEvent(_whitePlayer.PlayerType, 0));
        _blackPlayer.Setup(Data.PlayerType.Black, _levelObject.BlackPlayerSpawnCoordinates);
        _MovePlayer(_blackPlayer, _levelObject.BlackPlayerSpawnCoordinates);
        EventManager.TriggerEvent("UpdatePlayerLives", new UpdatePlayerLivesEvent(_blackPlayer.PlayerType, 0));
        _mixedPlayer.Setup(Data.PlayerType.Mixed, new Vector2Int(-1, -1));
        _mixedPlayer.transform.position = _pendingPosition;
    }

    private void _MovePlayer(PlayerMonoObject player, Vector2Int indexCoordinate)
    {
        // Returns when the floor list is empty, as after LevelManager.Reset.
        if (_levelManager.FloorPlanList?.Length == 0) return;

        var newPosition = _levelManager.FloorPlanList[_levelManager.Convert2DArrayToArrayIndex(indexCoordinate.x, indexCoordinate.y)].transform.position;
        // When both players are Mixed, all three objects go to the new tile, so the hidden pair
        // follows the shown mixed object. Players always sit 4 units above the tile.
        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Mixed) && _whitePlayer.PlayerStateContains(Data.PlayerState.Mixed))
        {
         _blackPlayer.transform.position = new Vector3(newPosition.x, newPosition.y + 4, newPosition.z);
         _whitePlayer.transform.position = new Vector3(newPosition.x, newPosition.y + 4, newPosition.z);
         _mixedPlayer.transform.position = new Vector3(newPosition.x, newPosition.y + 4, newPosition.z);
        }
        else
        {
         player.transform.position = new Vector3(newPosition.x, newPosition.y + 4, newPosition.z);
        }

    }

    /// <summary>
    /// Instantiated once per manager and reused across levels; only positions, scales and state
    /// change afterwards.
    /// </summary>
    private void _ResourcesLoad()
    {
        _whitePlayerGameObject = Resources.Load<GameObject>("WhitePlayer");
        _blackPlayerGameObject = Resources.Load<GameObject>("BlackPlayer");
        _mixedPlayerGameObject = Resources.Load<GameObject>("MixedPlayer");

        _whitePlayer = GameObject.Instantiate(_whitePlayerGameObject).GetComponent<PlayerMonoObject>();
        _blackPlayer = GameObject.Instantiate(_blackPlayerGameObject).GetComponent<PlayerMonoObject>();
        _mixedPlayer = GameObject.Instantiate(_mixedPlayerGameObject).GetComponent<PlayerMonoObject>();
    }

    /// <summary>
    /// Input event names come from InputManager members through ToString. MergeEvent and SplitEvent
    /// are raised by LevelManager.CheckIsMoveAvailable.
    /// </summary>
    private void _SetupEvents()
    {
        EventManager.StartListening(InputManager.WhitePlayerUpEvent.ToString(), _MoveWhitePlayerUpEvent);
        EventManager.StartListening(InputManager.WhitePlayerRightEvent.ToString(), _MoveWhitePlayerRightEvent);
        EventManager.StartListening(InputManager.WhitePlayerDownEvent.ToString(), _MoveWhitePlayerDownEvent);
        EventManager.StartListening(InputManager.WhitePlayerLeftEvent.ToString(), _MoveWhitePlayerLeftEvent);
        EventManager.StartListening(InputManager.BlackPlayerUpEvent.ToString(), _MoveBlackPlayerUpEvent);
        EventManager.StartListening(InputManager.BlackPlayerRightEvent.ToString(), _MoveBlackPlayerRightEvent);
        EventManager.StartListening(InputManager.BlackPlayerDownEvent.ToString(), _MoveBlackPlayerDownEvent);
        EventManager.StartListening(InputManager.BlackPlayerLeftEvent.ToString(), _MoveBlackPlayerLeftEvent);
        EventManager.StartListening("MergeEvent", _OnMergePlayersEvent);
        EventManager.StartListening("SplitEvent", _OnSplitPlayersEvent);
        EventManager.StartListening("UpdatePlayerLives", _OnUpdatePlayerLivesEvent);
        EventManager.StartListening("PlayerDiedEvent", _OnPlayerDiedEvent);
    }

    /// <summary>
    /// Mirrors _SetupEvents; each StopListening uses the same name and handler that was subscribed.
    /// </summary>
    private void _TearDownEvents()
    {
        EventManager.StopListening(InputManager.WhitePlayerUpEvent.ToString(), _MoveWhitePlayerUpEvent);
        EventManager.StopListening(InputManager.WhitePlayerRightEvent.ToString(), _MoveWhitePlayerRightEvent);
        EventManager.StopListening(InputManager.WhitePlayerDownEvent.ToString(), _MoveWhitePlayerDownEvent);
        EventManager.StopListening(InputManager.WhitePlayerLeftEvent.ToString(), _MoveWhitePlayerLeftEvent);
        EventManager.StopListening(InputManager.BlackPlayerUpEvent.ToString(), _MoveBlackPlayerUpEvent);
        EventManager.StopListening(InputManager.BlackPlayerRightEvent.ToString(), _MoveBlackPlayerRightEvent);
        EventManager.StopListening(InputManager.BlackPlayerDownEvent.ToString(), _MoveBlackPlayerDownEvent);
        EventManager.StopListening(InputManager.BlackPlayerLeftEvent.ToString(), _MoveBlackPlayerLeftEvent);
        EventManager.StopListening("MergeEvent", _OnMergePlayersEvent);
        EventManager.StopListening("SplitEvent", _OnSplitPlayersEvent);
        EventManager.StopListening("UpdatePlayerLives", _OnUpdatePlayerLivesEvent);

        EventManager.StopListening("PlayerDiedEvent", _OnPlayerDiedEvent);
    }

    /// <summary>
    /// The argument must be an UpdatePlayerLivesEvent or the cast throws; events for the Mixed type
    /// change no lives.
    /// </summary>
    private void _OnUpdatePlayerLivesEvent(object arg0)
    {
        var updatePlayerLivesEvent = (UpdatePlayerLivesEvent) arg0;

        switch (updatePlayerLivesEvent.PlayerType)
        {
            case Data.PlayerType.Black:
                _blackPlayer.UpdateLife(updatePlayerLivesEvent.UpdateValue);
                break;
            case Data.PlayerType.White:
                _whitePlayer.UpdateLife(updatePlayerLivesEvent.UpdateValue);
                break;
        }
    }

    /// <summary>
    /// Dead is assigned rather than added, which clears Mixed and every other flag. Example: black
    /// dies first, so only black is Dead and nothing more happens; when white later dies, both are
    /// Dead and GameOverEvent fires.
    /// </summary>
    private void _OnPlayerDiedEvent(object arg0)
    {
        var playerDiedEvent = (PlayerDiedEvent)arg0;

        if (playerDiedEvent.PlayerType == Data.PlayerType.Black)
        {
            _blackPlayer.PlayerState = Data.PlayerState.Dead;
        }
        if (playerDiedEvent.PlayerType == Data.PlayerType.White)
        {
            _whitePlayer.PlayerState = Data.PlayerState.Dead;
        }

        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Dead)  && _whitePlayer.PlayerStateContains(Data.PlayerState.Dead))
        {
            EventManager.TriggerEvent("GameOverEvent", null);
        }
    }

    /// <summary>
    /// Hides the mixed object by scale only; its position is left where it was.
    /// </summary>
    private void _OnSplitPlayersEvent(object arg0)
    {
       _whitePlayer.UnSetPlayerState(Data.PlayerState.Mixed);
       _blackPlayer.UnSetPlayerState(Data.PlayerState.Mixed);
       _whitePlayer.transform.localScale = Vector3.one * _playerScale;
       _blackPlayer.transform.localScale = Vector3.one * _playerScale;
       _mixedPlayer.transform.localScale = Vector3.zero;

    }

    /// <summary>
    /// Both players keep their own coordinates; the mixed object is shown at the white player's
    /// local position.
    /// </summary>
    private void _OnMergePlayersEvent(object arg0)
    {
       _whitePlayer.SetPlayerState(Data.PlayerState.Mixed);
       _blackPlayer.SetPlayerState(Data.PlayerState.Mixed);
       _whitePlayer.transform.localScale = Vector3.zero;
       _blackPlayer.transform.localScale = Vector3.zero;
       _mixedPlayer.transform.localScale = Vector3.one * _playerScale;
       _mixedPlayer.transform.localPosition = _whitePlayer.transform.localPosition;
    }

    /// <summary>
    /// Dead players ignore input. The offset is -1 unless the player is in column 0, where it is 0,
    /// which CheckIsMoveAvailable rejects. The other handlers follow the same pattern for their own
    /// axis and direction.
    /// </summary>
    private void _MoveBlackPlayerLeftEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _blackPlayer.IndexCoordinates.x <= 0 ? 0 : -1;
        var newCoordinates = new Vector2Int(directionValue, 0);
        _CheckAndMovePlayer(_blackPlayer, evt, newCoordinates);
    }

    private void _MoveBlackPlayerDownEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        // Down adds 1 to the row index until the last row; with _ySize 4, a player in row 3 gets
        // offset 0.
        var directionValue = _blackPlayer.IndexCoordinates.y < _levelManager._ySize - 1 ? 1 : 0;
        var newCoordinates = new Vector2Int(0, directionValue);
        _CheckAndMovePlayer(_blackPlayer, evt, newCoordinates);
    }

    private void _MoveBlackPlayerRightEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        // With _xSize 6, a player at x 5 gets offset 0 and the move is rejected.
        var directionValue = _blackPlayer.IndexCoordinates.x < _levelManager._xSize - 1 ? 1 : 0;
        var newCoordinates = new Vector2Int(directionValue, 0);
        _CheckAndMovePlayer(_blackPlayer, evt, newCoordinates);
    }

    private void _MoveBlackPlayerUpEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_blackPlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _blackPlayer.IndexCoordinates.y <= 0 ? 0 : -1;
        var newCoordinates = new Vector2Int(0, directionValue);
        _CheckAndMovePlayer(_blackPlayer, evt, newCoordinates);
    }

    private void _MoveWhitePlayerLeftEvent(object arg0)
    {
         // White handlers mirror the black ones and differ only in the player they read and move.
         var evt = (KeyPressedEvent) arg0;
        if (_whitePlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _whitePlayer.IndexCoordinates.x <= 0 ? 0 : -1;
        var newCoordinates = new Vector2Int(directionValue, 0);
        _CheckAndMovePlayer(_whitePlayer, evt, newCoordinates);
    }


    private void _MoveWhitePlayerDownEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_whitePlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _whitePlayer.IndexCoordinates.y < _levelManager._ySize -1 ? 1 : 0;
        var newCoordinates = new Vector2Int(0, directionValue);
        _CheckAndMovePlayer(_whitePlayer, evt, newCoordinates);
    }


    private void _MoveWhitePlayerRightEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_whitePlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _whitePlayer.IndexCoordinates.x < _levelManager._xSize -1 ? 1 : 0;
        var newCoordinates = new Vector2Int(directionValue, 0);
        _CheckAndMovePlayer(_whitePlayer, evt, newCoordinates);
    }


    private void _MoveWhitePlayerUpEvent(object arg0)
    {
        var evt = (KeyPressedEvent)arg0;
        if (_whitePlayer.PlayerStateContains(Data.PlayerState.Dead)) return;
        var directionValue = _whitePlayer.IndexCoordinates.y <= 0 ? 0 : -1;
        var newCoordinates = new Vector2Int(0, directionValue);
        _CheckAndMovePlayer(_whitePlayer, evt, newCoordinates);
    }

    /// <summary>
    /// For a Mixed player the argument is ignored. White is checked and moved first, then black,
    /// each with the same offset and the in-sync flag from the key event. Either may fail on its
    /// own. A null event does nothing for a Mixed player. Outside Mixed, the move is checked
    /// without in-sync.
    /// </summary>
    private void _CheckAndMovePlayer(PlayerMonoObject player, KeyPressedEvent evt, Vector2Int newCoordinates)
    {
        if (player.PlayerStateContains(Data.PlayerState.Mixed))
        {
            if (evt != null)
            {
                if (_levelManager.CheckIsMoveAvailable(_whitePlayer, newCoordinates, evt.IsInSyncPressed))
                {
                    // Coordinates change only after CheckIsMoveAvailable has moved the floor
                    // occupancy, which relies on the old coordinates.
                    _whitePlayer.UpdateCoordinates(newCoordinates);
                    _MovePlayer(_whitePlayer, _whitePlayer.IndexCoordinates);
                }

                if (_levelManager.CheckIsMoveAvailable(_blackPlayer, newCoordinates, evt.IsInSyncPressed))
                {
                    _blackPlayer.UpdateCoordinates(newCoordinates);
                    _MovePlayer(_blackPlayer, _blackPlayer.IndexCoordinates);
                }
            }
        }
        else
        {
            // No in-sync flag is passed here, so a single player always goes through the full
            // floor checks.
            if (_levelManager.CheckIsMoveAvailable(player, newCoordinates))
            {
                player.UpdateCoordinates(newCoordinates);
                _MovePlayer(player, player.IndexCoordinates);
            }
        }
    }

    private void _CheckAndMovePlayer()
    {
    }
}
