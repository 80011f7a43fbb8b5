/*
 * Holds one photo with its capture time. The constructor stamps the local date and time, names the
 * texture and wraps it in a whole-texture sprite pivoted bottom-left. UpdateName renames the
 * record, texture and sprite together.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PhotoData
{
	public string name = "None";

    /// <summary>
    /// Wraps the serialized ID, which AlbumData.Add assigns from the album's counter.
    /// </summary>
    public int id
	{
		get { return ID; }
        set { ID = value; }
	}

    public string date = string.Empty;
    public string time = string.Empty;
    public DateTime dateTime;

	public Texture2D texture;
	public Sprite sprite;

    [SerializeField]
    [ReadOnly]
    private int ID;


    public PhotoData(string aName, Texture2D aTexture)
	{
		name = aName;
        dateTime = System.DateTime.Now;
		date = dateTime.ToString("dd/MM/yyyy");
		time = dateTime.ToString("HH:mm:ss");

		texture = aTexture;
		texture.name = aName;

		sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
		sprite.name = aName;
	}

    public void UpdateName(string aName)
    {
        name = aName;
        texture.name = aName;
        sprite.name = aName;
    }
}
