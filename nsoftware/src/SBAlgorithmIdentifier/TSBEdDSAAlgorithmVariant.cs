/*
 * Four EdDSA variants, 0 to 3: Ed25519, Ed448 and their prehash forms.
 */
namespace SBAlgorithmIdentifier
{
    public enum TSBEdDSAAlgorithmVariant
    {
        edvEd25519 = 0,
        edvEd448 = 1,
        edvEd25519ph = 2,
        edvEd448ph = 3,
    }
}
