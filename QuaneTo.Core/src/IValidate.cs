/*
 * One method, IsValid, reporting whether the implementer passes validation.
 */
namespace QuaneTo.Core
{
    public interface IValidate
    {
        bool IsValid();
    }
}
