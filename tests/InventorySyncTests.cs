/*
 * Passes a server inventory through the plug-in's serialization hooks into a client, checking a
 * full initial copy that raises the change event once, then deltas that send only dirty sections.
 */
using ExamplePlugin;
using RoR2;
using UnityEngine.Networking;
using Xunit;

public class InventorySyncTests
{
    /// <summary>
    /// Awake runs once, before any test instance is built.
    /// </summary>
    static InventorySyncTests() => new ItemLimitRemoval().Awake();
    Inventory server = new Inventory(1000) { infusionBonus = 70, activeEquipmentSlot = 1 };
    Inventory client = new Inventory(1000);
    int changed;
    /// <summary>
    /// xUnit builds a fresh instance per test, so each test starts with unsent inventories and
    /// changed at zero.
    /// </summary>
    public InventorySyncTests()
    {
        server.itemStacks[999] = 4;
        server.itemAcquisitionOrder.AddRange(new[] { (ItemIndex)999, (ItemIndex)7 });
        server.equipmentStateSlots = new[] { new EquipmentState(), new EquipmentState { equipmentIndex = 280 } };
        client.onInventoryChanged += () => changed++;
    }
    /// <summary>
    /// Returns the serializer's answer, which the tests expect to be true only when a delta carried
    /// something.
    /// </summary>
    bool Send(bool initialState)
    {
        var writer = new NetworkWriter();
        bool answer = server.OnSerialize(writer, initialState);
        client.OnDeserialize(new NetworkReader(writer.ToArray()), initialState);
        return answer;
    }
    [Fact]
    public void InitialStateRoundTripsWhole()
    {
        Assert.False(Send(true));
        Assert.Equal(server.itemStacks, client.itemStacks);
        Assert.Equal(70u, client.infusionBonus);
        Assert.Equal(server.itemAcquisitionOrder, client.itemAcquisitionOrder);
        Assert.Equal(server.equipmentStateSlots, client.equipmentStateSlots);
        Assert.Equal(1, client.activeEquipmentSlot);
        Assert.Equal(1, changed);
    }
    [Fact]
    public void DeltasCarryOnlyDirtySections()
    {
        Assert.False(Send(false));
        server.syncVarDirtyBits = 8;
        Assert.True(Send(false));
        Assert.Equal(server.itemAcquisitionOrder, client.itemAcquisitionOrder);
        Assert.Equal(0, changed);

        server.syncVarDirtyBits = 0;
        // Only this slot's own dirty flag is set here, with syncVarDirtyBits cleared, so the slot
        // alone is sent, and serializing it is expected to clear the flag.
        server.equipmentStateSlots[1].dirty = true;
        Assert.True(Send(false));
        Assert.Equal(280, client.equipmentStateSlots[1].equipmentIndex);
        Assert.False(server.equipmentStateSlots[1].dirty);
        Assert.Equal(1, changed);
    }
}
