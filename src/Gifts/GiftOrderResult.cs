/*
 * Outcome of a gift order: the gift, whether it succeeded, and a message.
 */
namespace CyneRen.Gifts
{
  public class GiftOrderResult
  {
    public string GiftCode;
    public bool OrderSuccessful;
    public string ResultMessage;
  }
}
