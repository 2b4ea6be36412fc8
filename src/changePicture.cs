/*
 * The Yarn command changePicture picks a sprite from pictures by name and shows it on this
 * object's UI Image and SpriteRenderer, whichever are present.
 */
using UnityEngine;
using Yarn.Unity;

public class changePicture : MonoBehaviour
{
    public Sprite[] pictures;
    
    [YarnCommand("changePicture")]
 

    public void ChangePicture(string[] argument)
    {
        string picture = argument.Length > 0 ? argument[0].Trim() : string.Empty;
        if (picture == string.Empty)
        {
            Debug.LogError("changePicture Command needs an argument which specifies the picture");
            return;
        }

        // The first match wins; a name with no match changes nothing and logs nothing.
        foreach (var pictureSprite in pictures)
        {
            // Matches either the full name or the name without its last two characters; "face_0"
            // matches "face_0" or "face". Every sprite name needs at least two characters here.
            var pictureName = pictureSprite.name.Substring(0, pictureSprite.name.Length - 2);
            if (pictureSprite.name == picture || pictureName == picture)
            {
                SetPicture(pictureSprite);
                return;
            }
        }
    }

    private void SetPicture(Sprite sprite)
    {
        // This is version can set a Image(UI) sprite.
        var image = GetComponent<UnityEngine.UI.Image>();
        // When both components are present, both get the sprite.
        if (image != null)
        {
            image.sprite = sprite;
        }

        // Can set a SpriteRenderer sprite.
        var sprRenderer = GetComponent<SpriteRenderer>();
        if (sprRenderer != null)
        {
            sprRenderer.sprite = sprite;
        }
    }
}
