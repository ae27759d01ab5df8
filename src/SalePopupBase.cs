/*
 * Base of the sale popups: a single-instance screen.
 */
public abstract class SalePopupBase<T> : UISingletonScreen<T> where T : SalePopupBase<T>
{
}
