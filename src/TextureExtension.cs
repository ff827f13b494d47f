/*
 * Flood-fills a Texture2D in place. Both methods copy all pixels into one array, work on that
 * array, and write it back with a single SetPixels call. FloodFillArea recolors the 4-connected
 * region that shares the start pixel's color. FloodFillBorder recolors everything reachable from
 * the start that is not the border color. Each queued Point seed is filled as a horizontal run,
 * first to the right and then to the left, and every filled pixel queues the pixels directly above
 * and below it when they still qualify.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TextureExtension
{
    /// <summary>
    /// Fills the connected area of the start pixel's color.
    /// </summary>
    /// <param name="aTex">The texture to alter</param>
    /// <param name="aX">X coordinate of the start of the fill</param>
    /// <param name="aY">Y coordinate of the start of the fill</param>
    /// <param name="aFillColor">The color to set the area to</param>
    public static void FloodFillArea(this Texture2D aTex, int aX, int aY, Color aFillColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] theColors = aTex.GetPixels(); //cache all the pixels
        // Pixels are stored row by row, so (x, y) is at x + y * w; with w = 4, the start (2, 1) is
        // index 6. The start point must lie inside the texture.
        Color refCol = theColors[aX + aY * w];
        Queue<Point> nodes = new Queue<Point>();
        nodes.Enqueue(new Point(aX, aY));
        while (nodes.Count > 0)
        {
            Point currPt = nodes.Dequeue();
            for (int x = currPt.x; x < w; x++)
            {
                Color current = theColors[x + currPt.y * w];
                // If the start color already equals aFillColor, this breaks at once and nothing
                // changes. Pixels that are already filled also end the run, so seeds queued twice
                // are harmless.
                if (current != refCol || current == aFillColor)
                {
                    break;
                }
                theColors[x + currPt.y * w] = aFillColor;
                if (currPt.y + 1 < h)
                {
                    // Adding w gives the same column one row up (y + 1); with w = 4, index 6
                    // becomes 10, which is (2, 2). Subtracting w gives the row below.
                    current = theColors[x + currPt.y * w + w];
                    if (current == refCol && current != aFillColor)
                    {
                        nodes.Enqueue(new Point(x, currPt.y + 1));
                    }
                }
                if (currPt.y - 1 >= 0)
                {
                    current = theColors[x + currPt.y * w - w];
                    if (current == refCol && current != aFillColor)
                    {
                        nodes.Enqueue(new Point(x, currPt.y - 1));
                    }
                }
            }
            // The left run starts one pixel left of the seed, because the right run has already
            // filled the seed itself.
            for (int x = currPt.x - 1; x >= 0; x--)
            {
                Color current = theColors[x + currPt.y * w];
                if (current != refCol || current == aFillColor)
                {
                    break;
                }
                theColors[x + currPt.y * w] = aFillColor;
                if (currPt.y + 1 < h)
                {
                    current = theColors[x + currPt.y * w + w];
                    if (current == refCol && current != aFillColor)
                    {
                        nodes.Enqueue(new Point(x, currPt.y + 1));
                    }
                }
                if (currPt.y - 1 >= 0)
                {
                    current = theColors[x + currPt.y * w - w];
                    if (current == refCol && current != aFillColor)
                    {
                        nodes.Enqueue(new Point(x, currPt.y - 1));
                    }
                }
            }
        }
        aTex.SetPixels(theColors);
    }
    /// <summary>
    /// Floods the fill border.
    /// </summary>
    /// <param name="aTex">A tex.</param>
    /// <param name="aX">The x coordinate.</param>
    /// <param name="aY">The y coordinate.</param>
    /// <param name="aFillColor">Color of the a fill.</param>
    /// <param name="aBorderColor">Color of the a border.</param>
    public static void FloodFillBorder(this Texture2D aTex, int aX, int aY, Color aFillColor, Color aBorderColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] theColors = aTex.GetPixels();
        // Color cannot show which pixels are done here, because any non-border color qualifies,
        // including the fill color itself. Each filled pixel is marked 1 in this mask, and later
        // runs and seeds stop on marked pixels.
        Byte[] alreadyHit = new byte[theColors.Length];
        Color bColor = aBorderColor;
        Queue<Point> nodes = new Queue<Point>();
        nodes.Enqueue(new Point(aX, aY));
        while (nodes.Count > 0)
        {
            Point currPt = nodes.Dequeue();
            for (int x = currPt.x; x < w; x++)
            {
                // A run ends at the first marked or border-colored pixel, so a stale seed in the
                // queue does nothing.
                if (alreadyHit[x + currPt.y * w] > 0 || theColors[x + currPt.y * w] == bColor)
                {
                    break;
                }
                theColors[x + currPt.y * w] = aFillColor;
                alreadyHit[x + currPt.y * w] = 1;
                if (currPt.y + 1 < h && alreadyHit[x + currPt.y * w + w] == 0 && theColors[x + currPt.y * w + w] != bColor)
                {
                    nodes.Enqueue(new Point(x, currPt.y + 1));
                }
                if (currPt.y - 1 >= 0 && alreadyHit[x + currPt.y * w - w] == 0 && theColors[x + currPt.y * w - w] != bColor)
                {
                    nodes.Enqueue(new Point(x, currPt.y - 1));
                }
            }
            for (int x = currPt.x - 1; x >= 0; x--)
            {
                if (alreadyHit[x + currPt.y * w] > 0 || theColors[x + currPt.y * w] == bColor)
                {
                    break;
                }
                theColors[x + currPt.y * w] = aFillColor;
                alreadyHit[x + currPt.y * w] = 1;
                if (currPt.y + 1 < h && alreadyHit[x + currPt.y * w + w] == 0 && theColors[x + currPt.y * w + w] != bColor)
                {
                    nodes.Enqueue(new Point(x, currPt.y + 1));
                }
                if (currPt.y - 1 >= 0 && alreadyHit[x + currPt.y * w - w] == 0 && theColors[x + currPt.y * w - w] != bColor)
                {
                    nodes.Enqueue(new Point(x, currPt.y - 1));
                }
            }
        }
        aTex.SetPixels(theColors);
    }
    public struct Point
    {
        public short x;
        public short y;
        /// <summary>
        /// Coordinates are kept as shorts; the int constructor casts each value to short.
        /// </summary>
        public Point(short aX, short aY)
        {
            x = aX;
            y = aY;
        }
        public Point(int aX, int aY) : this((short)aX, (short)aY) { }
    }
}
