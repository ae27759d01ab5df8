/*
 * A discount offer (the hard-currency and the revive discounts on the main menu): a promo popup
 * whose store item, timing and message type are set on it.
 */
public class DiscountPopup : PromoPopup
{
}
