// Stand-in for SpriteManager 2's SpriteRoot, CSpriteFrame and TextureAnim: names only, for the interfaces in src that mention them.
public class SpriteRoot
{
	public enum ANCHOR_METHOD
	{
	}
}

public class CSpriteFrame
{
}

public class TextureAnim
{
}
