/*
 * Builds a grid of floor tiles from a level's CSV text and decides whether a player may step onto
 * a neighbouring tile. Setup fetches the rhythm and item managers from Core and loads the prefabs.
 * It must run before UpdateData, which sets the background texture and parses the grid. The grid
 * is stored flat in FloorPlanList and indexed through Convert2DArrayToArrayIndex, with null
 * entries for cells that have no floor. CheckIsMoveAvailable checks the target tile's condition,
 * may raise split or merge events, and then moves the occupancy flags through
 * _UpdateFloorPlanList. Reset destroys the tiles and their parent and leaves an empty array.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class LevelManager
{
    /// <summary>
    /// Floor prefab loaded in _ResourcesLoad; every parsed cell instantiates a copy of it.
    /// </summary>
    private GameObject _floorGameObject;
    /// <summary>
    /// Flat row-major grid of tiles; a null entry means there is no floor at that cell.
    /// </summary>
    public FloorMonoObject[] FloorPlanList;
    /// <summary>
    /// Level currently loaded; it is null before UpdateData and after Reset, and
    /// CheckIsMoveAvailable refuses every move while it is null.
    /// </summary>
    private LevelObject _levelObject;
    /// <summary>
    /// _xSize is the number of cells in the first row, so it is the stride between rows in
    /// FloorPlanList; _ySize is the row count.
    /// </summary>
    public int _xSize;
    public int _ySize;

    /// <summary>
    /// Created anew in each _SetupGrid; it holds every tile and the base so Reset can destroy them
    /// together.
    /// </summary>
    private GameObject _parentGameObject;
    private GameObject _base;

    private RhythmManager _rhythmManager;
    private ItemManager _itemManager;

    /// <summary>
    /// Cell of the Goal tile found while parsing; if several exist, the last one in row-major order
    /// wins.
    /// </summary>
    private Vector2Int _goalIndexCoordinates;

    private GameObject _backgroundGameObject;
    /// <summary>
    /// Shared material of the instantiated Background object, so setting its texture affects every
    /// renderer that shares it.
    /// </summary>
    private Material _backgroundMaterial;

    /// <summary>
    /// Must be called before UpdateData, because UpdateData writes into _backgroundMaterial, which
    /// is loaded here.
    /// </summary>
    public void Setup()
    {
        _rhythmManager = Core.Instance.GetRhythmManager();
        _itemManager = Core.Instance.GetItemManager();
        _ResourcesLoad();
        _SetupEvents();
    }

    /// <summary>
    /// The texture is set before the grid is built; _SetupGrid returns early for a CSV with one row
    /// or fewer and leaves FloorPlanList as it was.
    /// </summary>
    public void UpdateData(LevelObject levelObject)
    {
        _levelObject = levelObject;
        _backgroundMaterial.mainTexture = _levelObject.Background;
        _SetupGrid();
    }

    /// <summary>
    /// Tiles are destroyed one by one and then their parent; FloorPlanList is replaced with an
    /// empty array, so PlayerManager._MovePlayer sees length zero and returns.
    /// </summary>
    public void Reset()
    {
        _levelObject = null;
        if (FloorPlanList != null)
        {
            foreach (var t in FloorPlanList)
            {
                if (t != null)
                {
                    GameObject.Destroy(t.gameObject);
                }
            }
        }
        GameObject.Destroy(_parentGameObject);
        FloorPlanList = new FloorMonoObject[0];
    }

    /// <summary>
    /// Row-major mapping: with _xSize 5, cell (2,3) maps to 3*5+2 = 17. Coordinates are not
    /// range-checked here.
    /// </summary>
    public int Convert2DArrayToArrayIndex(int x, int y)
    {
        return y * _xSize + x;
    }

    /// <summary>
    /// A zero offset, which PlayerManager passes at a grid edge, is rejected. With inSync true,
    /// only the floor's existence is checked before the move. Otherwise the floor's
    /// CheckIsMovePossible must pass and report a condition. IsSameRhythm needs the rhythm manager
    /// to accept the timing, and a failure costs one life. HasItem needs an item for the player's
    /// type. On success the occupancy flags are moved.
    /// </summary>
    public bool CheckIsMoveAvailable(PlayerMonoObject player, Vector2Int newDirectionCoordinates, bool inSync = false)
    {
        if (_levelObject == null) return false;

        // Stays null unless the rhythm check fills it; it is passed on to the target floor's
        // UpdateFloor.
        MusicNode musicNode = null;

        if (newDirectionCoordinates == Vector2Int.zero) return false;

        var targetIndexCoordinates = new Vector2Int(player.IndexCoordinates.x + newDirectionCoordinates.x, player.IndexCoordinates.y + newDirectionCoordinates.y);
        // A null entry comes from a CSV cell that was empty or did not name a floor type.
        if (FloorPlanList[Convert2DArrayToArrayIndex(targetIndexCoordinates.x, targetIndexCoordinates.y)] == null)
        {
            Debug.Log("LevelManager:: No Floor");
            return false;
        }

        // The in-sync path skips the colour, rhythm and item checks as well as the split and merge
        // events.
        if (inSync)
        {
            Debug.Log("LevelManager:: Is In Sync!");
            _UpdateFloorPlanList(player, targetIndexCoordinates, musicNode);
            return true;
        }

        var targetFloor = FloorPlanList[Convert2DArrayToArrayIndex(targetIndexCoordinates.x, targetIndexCoordinates.y)];

        Data.Conditions conditionType;
        if (targetFloor.CheckIsMovePossible(player, out conditionType))
        {
            // Conditions other than these two need nothing more once the floor has accepted the
            // move.
            switch (conditionType)
            {
                case Data.Conditions.IsSameRhythm:
                    if (!_rhythmManager.CheckIsMovePossible(player, out musicNode))
                    {
                        Debug.Log("RhythmManager:: Not In Threshold");
                        player.UpdateLife(-1);
                        return false;
                    }

                    break;

                case Data.Conditions.HasItem:
                    if (!_itemManager.HasRequiredItem(player.PlayerType))
                    {
                        Debug.Log("LevelManager:: Doesn't Have Item");
                        return false;
                    }

                    break;
            }
        }
        else
        {
            Debug.Log("LevelManager:: Wrong Color");
            return false;
        }

        // inSync is always false here because the true case returned earlier, so any move by a
        // Mixed player that reaches this point raises a split.
        if (player.PlayerStateContains(Data.PlayerState.Mixed) && !inSync)
        {
            Debug.Log("LevelManager:: Is In Sync!");
            EventManager.TriggerEvent("SplitEvent", null);
        }

        // Stepping onto a tile that holds a player raises a merge; the event fires before the
        // occupancy flags move.
        if (targetFloor.OccupyingOwnerContains(Data.OccupyingOwner.Player))
        {
            Debug.Log("PlayerManager:: Merge Players");
            EventManager.TriggerEvent("MergeEvent", null);
        }

        _UpdateFloorPlanList(player, targetIndexCoordinates, musicNode);
        return true;
     }

     private void _ResourcesLoad()
     {
         _floorGameObject = Resources.Load<GameObject>("Floor");
         _base = Resources.Load<GameObject>("Base");
         _backgroundGameObject = Resources.Load<GameObject>("Background");
         // The Background prefab is instantiated once here and only its material is kept.
         _backgroundMaterial = GameObject.Instantiate(_backgroundGameObject).GetComponent<MeshRenderer>().sharedMaterial;
     }

     /// <summary>
     /// Reads the player's current IndexCoordinates as the cell being left, so it must run before
     /// the player's coordinates change; PlayerManager updates them only after CheckIsMoveAvailable
     /// returns true.
     /// </summary>
     private void _UpdateFloorPlanList(PlayerMonoObject player, Vector2Int newIndexCoordinates, MusicNode musicNode)
     {
         FloorPlanList[Convert2DArrayToArrayIndex(player.IndexCoordinates.x, player.IndexCoordinates.y)].UnSetOccupyingOwner(Data.OccupyingOwner.Player);
         FloorPlanList[Convert2DArrayToArrayIndex(player.IndexCoordinates.x, player.IndexCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.None);

         // The target is checked for an item, and the pick-up event raised, before the Player flag
         // is written to it.
         if (FloorPlanList[Convert2DArrayToArrayIndex(newIndexCoordinates.x, newIndexCoordinates.y)].OccupyingOwnerContains(Data.OccupyingOwner.Item))
         {
             EventManager.TriggerEvent("PickUpItemEvent", new PickUpItemEvent(player, _itemManager.GetItemBasedOnCoordinates(newIndexCoordinates)));
         }

         FloorPlanList[Convert2DArrayToArrayIndex(newIndexCoordinates.x, newIndexCoordinates.y)].UnSetOccupyingOwner(Data.OccupyingOwner.None);
         FloorPlanList[Convert2DArrayToArrayIndex(newIndexCoordinates.x, newIndexCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.Player);
         // musicNode is null on the in-sync path and for every condition other than IsSameRhythm.
         FloorPlanList[Convert2DArrayToArrayIndex(newIndexCoordinates.x, newIndexCoordinates.y)].UpdateFloor(player, musicNode);

     }
     private void _SetupEvents()
     {
     }

     private void _SetupGrid()
     {
         // Rows are split with Data.LINE_SPLIT_RE and cells with Data.SPLIT_RE.
         var rows = Regex.Split(_levelObject.CSV.text, Data.LINE_SPLIT_RE);

         if (rows.Length <= 1) return;

         // Example: a three-row CSV whose first row has four cells gives _xSize 4, _ySize 3 and a
         // 12-slot array.
         _xSize = Regex.Split(rows[0], Data.SPLIT_RE).Length;
         _ySize = rows.Length;

         FloorPlanList = new FloorMonoObject[_xSize * _ySize];
         _parentGameObject = new GameObject("FloorParentObject");

         for (var i = 0; i < rows.Length; ++i)
         {
             var cols = Regex.Split(rows[i], Data.SPLIT_RE);
             for (var j = 0; j < cols.Length; ++j)
             {
                 // Data.TRIM_CHARS are stripped from both ends and backslashes removed before
                 // parsing; empty cells and names that are not FloorType values leave the slot
                 // null.
                 var currentType = cols[j].TrimStart(Data.TRIM_CHARS).TrimEnd(Data.TRIM_CHARS).Replace("\\", "");

                 if (string.IsNullOrEmpty(currentType))
                 {
                     continue;
                 }

                 Data.FloorType type;
                 if (Enum.TryParse(currentType, out type))
                 {
                     FloorPlanList[Convert2DArrayToArrayIndex(j, i)] = GameObject.Instantiate(_floorGameObject).GetComponent<FloorMonoObject>();
                     FloorPlanList[Convert2DArrayToArrayIndex(j, i)].transform.parent = _parentGameObject.transform;
                     // The tile receives (column, row), the same x, y order
                     // Convert2DArrayToArrayIndex uses.
                     FloorPlanList[Convert2DArrayToArrayIndex(j, i)].Setup(type, (j, i));

                     if (type == Data.FloorType.Goal)
                     {
                         _goalIndexCoordinates = new Vector2Int(j, i);
                     }

                     continue;
                 }
             }
         }

        // Spawn occupancy is written only after every tile exists, and each spawn cell from the
        // level must hold a floor tile.
        FloorPlanList[Convert2DArrayToArrayIndex(_levelObject.WhitePlayerSpawnCoordinates.x, _levelObject.WhitePlayerSpawnCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.Player);
        FloorPlanList[Convert2DArrayToArrayIndex(_levelObject.BlackPlayerSpawnCoordinates.x, _levelObject.BlackPlayerSpawnCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.Player);
        FloorPlanList[Convert2DArrayToArrayIndex(_levelObject.ScissorItemSpawnCoordinates.x, _levelObject.ScissorItemSpawnCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.Item);
        FloorPlanList[Convert2DArrayToArrayIndex(_levelObject.KeyItemSpawnCoordinates.x, _levelObject.KeyItemSpawnCoordinates.y)].SetOccupyingOwner(Data.OccupyingOwner.Item);

        // The base is parented to the tile parent with its world position kept, so Reset destroys
        // it along with the tiles.
        var baseObject = GameObject.Instantiate(_base, _parentGameObject.transform, true);

        var vectAverage = Vector3.zero;
        // The sum runs over every child of the parent, the base included, and is divided by the
        // same child count.
        vectAverage = _parentGameObject.transform.Cast<Transform>().Aggregate(vectAverage, (current, child) => current + child.position);
        vectAverage /= _parentGameObject.transform.childCount;
        // Only y is fixed, at -10, so the base sits below the grid and stays centred horizontally.
        vectAverage.y = -10f;
        baseObject.transform.position = vectAverage;

     }

     /// <summary>
     /// Value from the last _SetupGrid; it is (0,0) if no Goal tile has been parsed.
     /// </summary>
     public Vector2Int GetGoalPosition()
     {
         return _goalIndexCoordinates;
     }
 }
