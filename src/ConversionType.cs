/*
 * Defines an enum of four members, A1 to A3 and A4, whose underlying values are 0 to 3 in
 * declaration order.
 */
namespace ConvertisseurRpgMakerTileSet
{
    public enum ConversionType
    {
        A1,
        A2,
        A3,
        A4
    }
}
