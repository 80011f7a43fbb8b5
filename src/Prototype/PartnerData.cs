/*
 * Serializable inspector data for partners: identity, the flag that
 * GameDataPartners.SetMainPartner searches for, link URLs, and Facebook page data with its albums,
 * access tokens and hashtags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Prototype
{
    [Serializable]
	public class PartnerData 
	{
        public int id;

        /// <summary>
        /// SetMainPartner picks only the first flagged partner in the list and ignores any later
        /// flags.
        /// </summary>
        [Header("Main partner")]
        [Tooltip("There can be only one...")]
        public bool isMainPartner;

        [Header("Partner name & identifiers")]
        public string name = "Unknown";

        [Header("URLs")]
        public string websiteURL = "Unknown";
        public string videoURL = "Unknown";
        public string facebookURL = "Unknown";

        [Header("Partner Facebook data")]
        public PartnerFacebookData facebookData = new PartnerFacebookData();
    }
    
    [Serializable]
    public class PartnerFacebookData
    {
        public string pageID;
        public string condiment;
        public List<string> accesstokens;
        public List<FacebookAlbumData> photoAlbums;
        public List<string> hashTags;
        public bool isLiked = false;
    }

    [Serializable]
    public class FacebookAlbumData
    {
        public string name;
        public string albumID;
    }
}
