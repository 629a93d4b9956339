// Stand-ins for BepInEx, Unity's UNet, Risk of Rain 2 and its MonoMod hooks, not served here:
// what the plug-in calls. orig, the game's own code, is null.
using System;
using System.Collections.Generic;
using System.IO;
using RoR2.Networking;
using UnityEngine.Networking;
using GameInventory = RoR2.Inventory;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The arguments are dropped here, while BepInEx keeps them as the plug-in's GUID, Name and
        /// Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    public abstract class BaseUnityPlugin
    {
    }
}

namespace UnityEngine.Networking
{
    public class NetworkWriter : BinaryWriter
    {
        public NetworkWriter() : base(new MemoryStream())
        {
        }
        /// <summary>
        /// Writes 7-bit groups as BinaryWriter does, so sizes differ from UNet's own packed
        /// encoding.
        /// </summary>
        public void WritePackedUInt32(uint value) => Write7BitEncodedInt((int)value);
        public byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();
    }

    public class NetworkReader : BinaryReader
    {
        public NetworkReader(byte[] buffer) : base(new MemoryStream(buffer))
        {
        }
        public uint ReadPackedUInt32() => (uint)Read7BitEncodedInt();
    }
}

namespace RoR2
{
    public enum ItemIndex
    {
    }

    public struct EquipmentState
    {
        public int equipmentIndex;
        public bool dirty;
        public static void Serialize(NetworkWriter writer, EquipmentState state) => writer.WritePackedIndex32(state.equipmentIndex);
        public static EquipmentState Deserialize(NetworkReader reader) => new EquipmentState { equipmentIndex = reader.ReadPackedIndex32() };
    }

    public class Inventory
    {
        public uint syncVarDirtyBits;
        public int[] itemStacks;
        public uint infusionBonus;
        public List<ItemIndex> itemAcquisitionOrder = new List<ItemIndex>();
        public EquipmentState[] equipmentStateSlots = new EquipmentState[0];
        public byte activeEquipmentSlot;
        public event Action onInventoryChanged;
        public Inventory(int itemCount)
        {
            itemStacks = new int[itemCount];
        }
        public void SetEquipmentInternal(EquipmentState equipmentState, uint slot)
        {
            if (slot >= equipmentStateSlots.Length)
            {
                Array.Resize(ref equipmentStateSlots, (int)slot + 1);
            }
            equipmentStateSlots[slot] = equipmentState;
        }
        public void HandleInventoryChanged() => onInventoryChanged?.Invoke();
        /// <summary>
        /// With no hook assigned this throws NullReferenceException, whereas in the game an On hook
        /// is optional and the original method runs without one.
        /// </summary>
        public bool OnSerialize(NetworkWriter writer, bool initialState) => On.RoR2.Inventory.OnSerialize(null, this, writer, initialState);
        public void OnDeserialize(NetworkReader reader, bool initialState) => On.RoR2.Inventory.OnDeserialize(null, this, reader, initialState);
    }
}

namespace RoR2.Networking
{
    public static class NetworkExtensions
    {
        public static void WriteItemStacks(this NetworkWriter writer, int[] itemStacks) => Array.ForEach(itemStacks, writer.WritePackedIndex32);
        public static void ReadItemStacks(this NetworkReader reader, int[] itemStacks)
        {
            for (int i = 0; i < itemStacks.Length; i++)
            {
                itemStacks[i] = reader.ReadPackedIndex32();
            }
        }
        public static void WritePackedIndex32(this NetworkWriter writer, int index) => writer.WritePackedUInt32((uint)index);
        public static int ReadPackedIndex32(this NetworkReader reader) => (int)reader.ReadPackedUInt32();
    }
}

namespace On.RoR2
{
    public static class Inventory
    {
        public delegate bool orig_OnSerialize(GameInventory self, NetworkWriter writer, bool initialState);
        public delegate bool hook_OnSerialize(orig_OnSerialize orig, GameInventory self, NetworkWriter writer, bool initialState);
        public delegate void orig_OnDeserialize(GameInventory self, NetworkReader reader, bool initialState);
        public delegate void hook_OnDeserialize(orig_OnDeserialize orig, GameInventory self, NetworkReader reader, bool initialState);
        public static hook_OnSerialize OnSerialize;
        public static hook_OnDeserialize OnDeserialize;
    }
}
