/*
 * Loads a texture from a size folder chosen by screen height (below 710 small, below 1000 medium,
 * otherwise large) and falls back to the Images root; an 800-pixel screen uses medium.
 */
using UnityEngine;

public static class ImageLoader
{    
    public static Texture2D LoadImage(string imageName)
    {
        Texture2D ret;
        if(Screen.height < 710)
            ret = Resources.Load("Images/small/" + imageName) as Texture2D;
        else if(Screen.height < 1000)
            ret = Resources.Load("Images/medium/" + imageName) as Texture2D;
        else
            ret = Resources.Load("Images/large/" + imageName) as Texture2D;

        if (ret == null)
            ret = Resources.Load("Images/" + imageName) as Texture2D;

        return ret;
    }
}
