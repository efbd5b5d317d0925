/*
 * Checks the JM3 code tables by reflection: Constants collects the public static literal fields
 * that pass a name filter, and the tests assert ranges, uniqueness and single-bit masks.
 */
using System.Numerics;
using System.Reflection;
using WindowsFormsApp1;
using Xunit;

public class CodeTableTests
{
    /// <summary>
    /// The unboxing cast throws if a matching literal is not a uint.
    /// </summary>
    static (string Name, uint Value)[] Constants(Func<string, bool> named) =>
        typeof(JM3).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.IsLiteral && named(f.Name))
            .Select(f => (f.Name, (uint)f.GetRawConstantValue()!))
            .ToArray();

    [Fact]
    public void ProgCodesRunFrom31To63AndNoTwoCodesShareAValue()
    {
        var prog = Constants(n => n.StartsWith("PROG_")).Select(c => c.Value).Order();
        // Range(31, 33) is 31 through 63, so the sorted PROG_ values must be exactly those, with
        // no gap or repeat.
        Assert.Equal(Enumerable.Range(31, 33).Select(v => (uint)v), prog);

        var codes = Constants(n => n == "OK" || n.StartsWith("ERROR_") || n.StartsWith("PROG_") || n.StartsWith("MODE_"));
        Assert.Equal(codes.Length, codes.Select(c => c.Value).Distinct().Count());
    }

    [Fact]
    public void StatusMasksAreSingleDifferentBits()
    {
        var bits = Constants(n => n is "bBUSY" or "bOK" or "bNG").Select(c => c.Value).ToArray();
        Assert.Equal(3, bits.Length);
        Assert.All(bits, b => Assert.Equal(1, BitOperations.PopCount(b)));
        Assert.Equal(3, bits.Distinct().Count());
    }
}
