/// <summary>
/// An internal class with no fields and a public constructor whose body does nothing.
/// </summary>
internal class EmptyClass
{
    public EmptyClass()
    {
    }
}
