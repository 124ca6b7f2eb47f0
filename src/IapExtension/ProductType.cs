/*
 * Product kinds; None is the zero, default value of the enum.
 */
namespace IapExtension
{
    public enum ProductType
    {
        None,
        Gem,
        Theme
    }
}
