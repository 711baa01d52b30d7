namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// Decides whether InputQueryWindow may close with the entered text.
    /// </summary>
    public delegate bool CanAcceptDelegate(string inputData);
}
