/*
 * Three language codes, EN, NB and PL, numbered 0 to 2.
 */
namespace QuaneTo.Core
{
    public enum Languages
    {
        EN,
        NB,
        PL
    }
}
