using System;
using System.Collections.Generic;
using CyneRen.Gifts;

namespace CyneRen.Integration
{
  /// <summary>
  /// The game's back end as the gifts service sees it; answers come back through the callbacks.
  /// </summary>
  public interface IBackEndClient
  {
    bool IsConnected { get; }
    void GetGiftList(Action<List<Gift>> onGiftListReceived);
    void GetGiftImageUrl(string imageCode, Action<string, string> onImageUrlReceived);
    void OrderGift(GiftOrder order, Action<GiftOrderResult> onOrderResult);
  }
}
