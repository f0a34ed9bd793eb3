/*
 * Keeps one spawn cell per item type until a pickup event hands that item to a player type;
 * UpdateData and Reset must alternate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the level's items: on their cells until a player steps there, then with that player.
/// </summary>
public class ItemManager
{
    private readonly Dictionary<Data.ItemType, Vector2Int> _itemCells = new Dictionary<Data.ItemType, Vector2Int>();
    private readonly Dictionary<Data.ItemType, Data.PlayerType> _itemHolders = new Dictionary<Data.ItemType, Data.PlayerType>();

    public void UpdateData(LevelObject levelObject)
    {
        _itemCells[Data.ItemType.Scissor] = levelObject.ScissorItemSpawnCoordinates;
        _itemCells[Data.ItemType.Key] = levelObject.KeyItemSpawnCoordinates;
        // Each call adds the handler again, so without a Reset between loads one pickup would run
        // it twice.
        EventManager.StartListening("PickUpItemEvent", _OnPickUpItemEvent);
    }

    public void Reset()
    {
        _itemCells.Clear();
        _itemHolders.Clear();
        EventManager.StopListening("PickUpItemEvent", _OnPickUpItemEvent);
    }

    public Data.ItemType GetItemBasedOnCoordinates(Vector2Int coordinates)
    {
        // First throws when no item lies on that cell, including an item already picked up.
        return _itemCells.First(itemCell => itemCell.Value == coordinates).Key;
    }

    public bool HasRequiredItem(Data.PlayerType playerType)
    {
        // True if this player type holds any item, whatever its type.
        return _itemHolders.ContainsValue(playerType);
    }

    private void _OnPickUpItemEvent(object arg0)
    {
        var pickUpItemEvent = (PickUpItemEvent)arg0;
        _itemCells.Remove(pickUpItemEvent.Item);
        _itemHolders[pickUpItemEvent.Item] = pickUpItemEvent.Player.PlayerType;
        Debug.Log($"ItemManager:: {pickUpItemEvent.Player.PlayerType} player picked up the {pickUpItemEvent.Item}");
    }
}
