// Stand-in for the game's presentation layer (the shared asset holder): the default workshop thumbnail, a blank image.
using UnityEngine;

public class GlobalAssetManager : ResourceSingleton<GlobalAssetManager>
{
	public Texture2D defaultModThumbnail = new Texture2D(128, 128);
}
