/*
 * Serializable record of a gift that can be bought with points, including the local path of its
 * downloaded image.
 */
using System;

namespace CyneRen.Gifts
{
  [System.Serializable]
  public class Gift
  {
    public string Code;
    public string Name;
    public string Description;
    public string ImageCode;
    public string ImageFile;
    public int PointCost;
    public int PurchasePeriod;
    public DateTime LastPurchase;
  }
}
