/*
 * Pairs a gift code with the ordering player's details for a back-end order.
 */
using CyneRen.Player;

namespace CyneRen.Gifts
{
  public class GiftOrder
  {
    public string GiftCode;
    public PlayerInfo PlayerInfo;
  }
}
