// Stand-in for 2D Toolkit's tk2dSprite: a single sprite from a sprite collection.
public class tk2dSprite : tk2dBaseSprite
{
}
