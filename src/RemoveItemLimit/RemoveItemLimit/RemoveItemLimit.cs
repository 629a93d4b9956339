using BepInEx;
using RoR2;
using RoR2.Networking;
using UnityEngine.Networking;

namespace ExamplePlugin
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class ItemLimitRemoval : BaseUnityPlugin
    {
        public const string PluginGUID = PluginAuthor + "." + PluginName;
        public const string PluginAuthor = "LanraVan";
        public const string PluginName = "RemoveItemLimit";
        public const string PluginVersion = "1.0.0";
        public void Awake()
        {
            On.RoR2.Inventory.OnSerialize += Inventory_OnSerialize;
            On.RoR2.Inventory.OnDeserialize += Inventory_OnDeserialize;
        }
        private void Inventory_OnDeserialize(On.RoR2.Inventory.orig_OnDeserialize orig, Inventory self, NetworkReader reader, bool initialState)
        {
            byte b = reader.ReadByte();
            bool flag = (b & 1) > 0;
            bool flag2 = (b & 4) > 0;
            bool flag3 = (b & 8) > 0;
            bool flag4 = (b & 16) > 0;
            if (flag)
            {
                reader.ReadItemStacks(self.itemStacks);
            }
            if (flag2)
            {
                self.infusionBonus = reader.ReadPackedUInt32();
            }
            if (flag3)
            {
                byte b2 = reader.ReadByte();
                self.itemAcquisitionOrder.Clear();
                self.itemAcquisitionOrder.Capacity = b2;
                for (byte b3 = 0; b3 < b2; b3++)
                {
                    self.itemAcquisitionOrder.Add((ItemIndex)reader.ReadPackedIndex32());
                }
            }
            if (flag4)
            {
                uint slotCount = reader.ReadByte();
                for (uint num = 0; num < slotCount; num++)
                {
                    self.SetEquipmentInternal(EquipmentState.Deserialize(reader), num);
                }
                self.activeEquipmentSlot = reader.ReadByte();
            }
            if (flag || flag4 || flag2)
            {
                self.HandleInventoryChanged();
            }
        }
        private bool Inventory_OnSerialize(On.RoR2.Inventory.orig_OnSerialize orig, Inventory self, NetworkWriter writer, bool initialState)
        {
            uint num = self.syncVarDirtyBits;
            if (initialState)
            {
                num = 29U;
            }
            for (int i = 0; i < self.equipmentStateSlots.Length; i++)
            {
                if (self.equipmentStateSlots[i].dirty)
                {
                    num |= 16U;
                    break;
                }
            }
            bool flag = (num & 1U) > 0U;
            bool flag2 = (num & 4U) > 0U;
            bool flag3 = (num & 8U) > 0U;
            bool flag4 = (num & 16U) > 0U;
            writer.Write((byte)num);
            if (flag)
            {
                writer.WriteItemStacks(self.itemStacks);
            }
            if (flag2)
            {
                writer.WritePackedUInt32(self.infusionBonus);
            }
            if (flag3)
            {
                byte b = (byte)self.itemAcquisitionOrder.Count;
                writer.Write(b);
                for (byte b2 = 0; b2 < b; b2++)
                {
                    writer.WritePackedIndex32((int)self.itemAcquisitionOrder[b2]);
                }
            }
            if (flag4)
            {
                writer.Write((byte)self.equipmentStateSlots.Length);
                for (int num2 = 0; num2 < self.equipmentStateSlots.Length; num2++)
                {
                    EquipmentState.Serialize(writer, self.equipmentStateSlots[num2]);
                }
                writer.Write(self.activeEquipmentSlot);
            }
            if (!initialState)
            {
                for (int num2 = 0; num2 < self.equipmentStateSlots.Length; num2++)
                {
                    self.equipmentStateSlots[num2].dirty = false;
                }
            }
            return !initialState && num != 0U;
        }
    }
}
