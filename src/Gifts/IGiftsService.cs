using System;
using System.Collections.Generic;

namespace CyneRen.Gifts
{
  public interface IGiftsService
  {
    List<Gift> Gifts { get; }
    event Action OnGiftsLoaded;
    void OrderGift(GiftOrder order, Action<GiftOrderResult> onOrderResult);
    void Save();
  }
}
