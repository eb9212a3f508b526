/// <summary>
/// Carries one integer currency amount in a public field, with no logic of its own.
/// </summary>
public class CurrencyConvertResult
{
    public int currency;
}
