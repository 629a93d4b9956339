/*
 * Replaces the game's network serialization of inventories with a pair of hooks registered when
 * the plugin starts. The writer sends a one-byte dirty mask, then each flagged section in a fixed
 * order: item stacks, infusion bonus, acquisition order, equipment slots. The reader consumes the
 * same mask and the same sections in the same order, so any change to one method must be mirrored
 * in the other. Neither hook calls the original method it replaces.
 */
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
        /// <summary>
        /// Both hooks are subscribed here, so from this point every Inventory serialize and
        /// deserialize call goes through these replacements.
        /// </summary>
        public void Awake()
        {
            On.RoR2.Inventory.OnSerialize += Inventory_OnSerialize;
            On.RoR2.Inventory.OnDeserialize += Inventory_OnDeserialize;
        }
        private void Inventory_OnDeserialize(On.RoR2.Inventory.orig_OnDeserialize orig, Inventory self, NetworkReader reader, bool initialState)
        {
            // Mask bits: 1 is item stacks, 4 is infusion bonus, 8 is acquisition order and 16 is
            // equipment; bit 2 is not read.
            byte dirtyBits = reader.ReadByte();
            bool itemStacksDirty = (dirtyBits & 1) > 0;
            bool infusionBonusDirty = (dirtyBits & 4) > 0;
            bool acquisitionOrderDirty = (dirtyBits & 8) > 0;
            bool equipmentDirty = (dirtyBits & 16) > 0;
            if (itemStacksDirty)
            {
                reader.ReadItemStacks(self.itemStacks);
            }
            if (infusionBonusDirty)
            {
                self.infusionBonus = reader.ReadPackedUInt32();
            }
            if (acquisitionOrderDirty)
            {
                // The count arrives as one byte, so at most 255 entries can be read back.
                byte count = reader.ReadByte();
                self.itemAcquisitionOrder.Clear();
                self.itemAcquisitionOrder.Capacity = count;
                for (byte i = 0; i < count; i++)
                {
                    self.itemAcquisitionOrder.Add((ItemIndex)reader.ReadPackedIndex32());
                }
            }
            if (equipmentDirty)
            {
                uint slotCount = reader.ReadByte();
                for (uint slot = 0; slot < slotCount; slot++)
                {
                    self.SetEquipmentInternal(EquipmentState.Deserialize(reader), slot);
                }
                self.activeEquipmentSlot = reader.ReadByte();
            }
            // A change to the acquisition order alone does not trigger the inventory-changed
            // handler.
            if (itemStacksDirty || equipmentDirty || infusionBonusDirty)
            {
                self.HandleInventoryChanged();
            }
        }
        private bool Inventory_OnSerialize(On.RoR2.Inventory.orig_OnSerialize orig, Inventory self, NetworkWriter writer, bool initialState)
        {
            uint dirtyBits = self.syncVarDirtyBits;
            if (initialState)
            {
                // 29 is 1+4+8+16, which forces every section into the first full snapshot.
                dirtyBits = 29U;
            }
            // Equipment slots keep their own dirty flags outside syncVarDirtyBits, so any single
            // dirty slot sets bit 16.
            for (int i = 0; i < self.equipmentStateSlots.Length; i++)
            {
                if (self.equipmentStateSlots[i].dirty)
                {
                    dirtyBits |= 16U;
                    break;
                }
            }
            bool itemStacksDirty = (dirtyBits & 1U) > 0U;
            bool infusionBonusDirty = (dirtyBits & 4U) > 0U;
            bool acquisitionOrderDirty = (dirtyBits & 8U) > 0U;
            bool equipmentDirty = (dirtyBits & 16U) > 0U;
            // Only the low byte of the mask is written, matching the single ReadByte on the
            // receiving side.
            writer.Write((byte)dirtyBits);
            if (itemStacksDirty)
            {
                writer.WriteItemStacks(self.itemStacks);
            }
            if (infusionBonusDirty)
            {
                writer.WritePackedUInt32(self.infusionBonus);
            }
            if (acquisitionOrderDirty)
            {
                byte count = (byte)self.itemAcquisitionOrder.Count;
                writer.Write(count);
                for (byte i = 0; i < count; i++)
                {
                    writer.WritePackedIndex32((int)self.itemAcquisitionOrder[i]);
                }
            }
            if (equipmentDirty)
            {
                writer.Write((byte)self.equipmentStateSlots.Length);
                for (int i = 0; i < self.equipmentStateSlots.Length; i++)
                {
                    EquipmentState.Serialize(writer, self.equipmentStateSlots[i]);
                }
                writer.Write(self.activeEquipmentSlot);
            }
            // Slot flags are cleared only after delta updates, so an initial snapshot leaves them
            // set for the next delta.
            if (!initialState)
            {
                for (int i = 0; i < self.equipmentStateSlots.Length; i++)
                {
                    self.equipmentStateSlots[i].dirty = false;
                }
            }
            // An initial snapshot always returns false, while a delta returns true when any mask
            // bit was set.
            return !initialState && dirtyBits != 0U;
        }
    }
}
