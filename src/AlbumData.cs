/*
 * Keeps a named album of photos and drops the oldest one when the count equals maxPhotos. Each
 * added photo gets a running id, and an unnamed photo gets a name built from the album name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AlbumData
{
    public string name = "None";
	public List<PhotoData> photos;
    public int maxPhotos = 3;

    private int photoCounter = 0; 


    public AlbumData (string aName)
	{
        name = aName;
		photos = new List<PhotoData>();
	}

    public void Add(PhotoData aPhoto)
    {
        // Too many photos... Destroying next in queue...
        if (photos.Count == maxPhotos)
        {
            // Index 0 holds the oldest photo, because Add only ever appends at the end.
            photos.RemoveAt(0);
        }

        // Save id...
        photoCounter++;
        aPhoto.id = photoCounter;

        // Change name...
        if (string.IsNullOrEmpty(aPhoto.name))
        {
            aPhoto.UpdateName(name + " Photo " + aPhoto.id);
        }

        // Add to list...
        photos.Add(aPhoto);
    }
}
