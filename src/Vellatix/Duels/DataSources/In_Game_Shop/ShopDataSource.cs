/*
 * Exposes shop offers held by the ShopController singleton: the special crate, in-app offers
 * ordered by amount and crates ordered by price. Each read goes back to the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class ShopDataSource : DataSource
    {
        /// <summary>
        /// The special crate counts as available whenever the controller holds a non-null receipt.
        /// </summary>
        public bool isSpecialCrateAvailable { get { return ShopController.instance.specialCrateReceipt != null; } }
      
        public SpecialCrateReceipt specialCrate { get { return ShopController.instance.specialCrateReceipt; } }

        public List<InAppReceipt> inapps { get { return ShopController.instance.inAppReceipts.ToListSorted(x => x.amount); } }

        public List<CrateReceipt> crates { get { return ShopController.instance.crateReceipts.ToListSorted(x => x.price); } }
    }
}
