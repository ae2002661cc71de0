namespace SimpleButton
{
    // Named by an alias in Public_Argument; not otherwise used.
    public enum ButtonState
    {
    }
}
