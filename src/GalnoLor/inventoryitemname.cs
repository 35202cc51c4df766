// all items names are defined here
// use them in code

namespace GalnoLor
{
    public enum InventoryItemName : ushort
    {
        /// <summary>
        /// Stored as ushort; reordering members changes saved values.
        /// </summary>
        mutant_dog_tail,
        vodka
    }
}
