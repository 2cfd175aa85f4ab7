/*
 * Declares the destruction kinds, of which only NONE, value 0, exists.
 */
namespace WAPlayer.Adventures
{
    public enum DestructionTypes { NONE = 0 }
}
