/*
 * Defines a one-method contract that converts a source value into a destination value.
 */
namespace FentaVex.Mappers
{
    public interface Mapper<S, D>
    {
        D Map(S s);
    }
}
