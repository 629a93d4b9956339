/*
 * Installs the plug-in via Awake, fills a server inventory from the item indices in args, sends
 * its whole state to a client and prints each stack received.
 */
#:project src/RemoveItemLimit/RemoveItemLimit/RemoveItemLimit.csproj
// Plays BepInEx and UNet's part.
using ExamplePlugin;
using RoR2;
using UnityEngine.Networking;

new ItemLimitRemoval().Awake();
int[] indices = args.Select(int.Parse).ToArray();
// Sized so the largest index fits, so with no arguments Max throws; a repeated index counts twice
// and is printed twice.
var server = new Inventory(indices.Max() + 1);
foreach (int index in indices)
{
    server.itemStacks[index]++;
    server.itemAcquisitionOrder.Add((ItemIndex)index);
}
var writer = new NetworkWriter();
server.OnSerialize(writer, true);
var client = new Inventory(server.itemStacks.Length);
client.onInventoryChanged += () => Console.WriteLine("client inventory changed");
client.OnDeserialize(new NetworkReader(writer.ToArray()), true);
foreach (int index in client.itemAcquisitionOrder)
{
    Console.WriteLine($"item {index}: {client.itemStacks[index]}");
}
