/*
 * Keeps the partner list and picks the main partner. SetMainPartner takes the first partner
 * flagged isMainPartner, or else clears the field and logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype
{
    [System.Serializable]
    public class GameDataPartners
    {
        [ReadOnly]
        public PartnerData mainPartner;

        public List<PartnerData> availablePartners;

        public void SetMainPartner()
        {
            foreach (PartnerData partner in availablePartners)
            {
                if (partner.isMainPartner)
                {
                    mainPartner = partner;
                    return;
                }
            }

            // Cleared so that a partner picked by an earlier call does not remain.
            mainPartner = null;

            Debug.LogError("There is no main parnter... how must I function... :'(");
        }
    }
}
