/*
 * Lists the textures the game loads as name and file path pairs. The names are the keys used
 * elsewhere, as in the "Bullet", "TimeBubble" and "ChBonus" sprites and the "Message1" to
 * "Message3" screens of Level1.
 */
using System.Collections.Generic;

namespace TimeShooter.Resources
{
    public static class TexturesResourcesList
    {
        public static List<QuadLibTextureInfo> GetAllTextures()
        {
            // Each call builds a new list.
            var tex = new List<QuadLibTextureInfo>();
            tex.Add(new QuadLibTextureInfo("Cursor", @"data\cursor.png"));
            tex.Add(new QuadLibTextureInfo("Bullet", @"data\bullet.png"));
            tex.Add(new QuadLibTextureInfo("Player", @"data\player.png", 128, 128, 1));
            tex.Add(new QuadLibTextureInfo("TimeBubble", @"data\timebubble.png"));
            tex.Add(new QuadLibTextureInfo("Teleport", @"data\teleport.png", 256, 256, 1));
            tex.Add(new QuadLibTextureInfo("ChBonus", @"data\chbonus.png", 256, 256, 0));
            tex.Add(new QuadLibTextureInfo("Message1", @"data\message1.png"));
            tex.Add(new QuadLibTextureInfo("Message2", @"data\message2.png"));
            tex.Add(new QuadLibTextureInfo("Message3", @"data\message3.png"));
            return tex;
        }

    }
}
