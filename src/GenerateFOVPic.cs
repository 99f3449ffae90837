/*
 * Builds an Alpha8 mask texture from a polygon given in 0–1 coordinates: every edge is drawn as a
 * soft stroke whose alpha fades from the edge outward, then the inside is filled opaque. CreatePic
 * stores picSize and lineRadius in static fields that DrawLine, DrawRect and DrawPolygon read, so
 * those helpers only work during a CreatePic call. Stroke drawing keeps the larger alpha per
 * pixel, so overlapping circles and rectangles blend rather than cut each other.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateFOVPic
{
    static int PicSize;
    static int LineRadius;

    /// <summary>
    /// posList is reordered in place by MathUtil.SortPolygonPoint before drawing, so the caller's
    /// list changes too.
    /// </summary>
    public static Texture2D CreatePic(List<Vector2> posList, int lineRadius, int picSize)
    {
        PicSize = picSize;
        LineRadius = lineRadius;
        
        Texture2D pic = new Texture2D(picSize, picSize, TextureFormat.Alpha8, false);
        pic.wrapMode = TextureWrapMode.Clamp;
        
        // Starts fully transparent so only drawn pixels show.
        Color[] colArray = new Color[picSize * picSize];
        for (int x = 0; x < colArray.Length; x++) colArray[x] = Color.clear;
        pic.SetPixels(colArray);

        MathUtil.SortPolygonPoint(posList);
        
        // iPrevEdge starts at the last point, so the first pass joins the last and first points
        // and closes the outline.
        for (int iEdge = 0, iPrevEdge = posList.Count - 1; iEdge < posList.Count; iPrevEdge = iEdge++)
        {
            DrawLine(posList[iEdge], posList[iPrevEdge], pic);
        }
        // Filling runs after the strokes and writes opaque white, covering the inner half of each
        // soft stroke.
        DrawPolygon(posList, pic);
        
        pic.Apply();
        return pic;
    }
    
    static void DrawPolygon(List<Vector2> posList, Texture2D pic)
    {
        //先获得包围框;
        int minX = int.MaxValue;
        int minY = int.MaxValue;
        int maxX = int.MinValue;
        int maxY = int.MinValue;

        List<int> xList = new List<int>();
        List<int> zList = new List<int>();

        for (int i = 0; i < posList.Count; i++)
        {
            // Scaling truncates toward zero, e.g. 0.257 at size 256 gives 65.
            xList.Add((int)(posList[i].x * PicSize));
            zList.Add((int)(posList[i].y * PicSize));
            if (xList[i] < minX)
            {
                minX = xList[i];
            }
            if (xList[i] > maxX)
            {
                maxX = xList[i];
            }
            if (zList[i] < minY)
            {
                minY = zList[i];
            }
            if (zList[i] > maxY)
            {
                maxY = zList[i];
            }
        }

        //依次对包围框中的点做检查;
        for (int x = minX; x < maxX - 1; x++)
        {
            for (int y = minY; y < maxY - 1; y++)
            {
                // Inside pixels are set to full alpha without the max test used for strokes.
                if (MathUtil.IsInPolygon(xList, zList, x, y))
                {
                    pic.SetPixel(x, y, Color.white);
                }
            }
        }
    }

    /// <summary>
    /// A stroke is two round caps plus a rectangle along the segment, all of radius LineRadius.
    /// </summary>
    static void DrawLine(Vector2 start, Vector2 end, Texture2D targetPic)
    {
        int startX = Mathf.FloorToInt(start.x * PicSize);
        int startY = Mathf.FloorToInt(start.y * PicSize);
        int endX = Mathf.FloorToInt(end.x * PicSize);
        int endY = Mathf.FloorToInt(end.y * PicSize);

        DrawCircle(startX, startY, LineRadius, targetPic);
        DrawCircle(endX, endY, LineRadius, targetPic);
        DrawRect(startX, startY, endX, endY, LineRadius, targetPic);
    }

    static void DrawCircle(int x, int y, int radius, Texture2D targetPic)
    {
        Color color = Color.clear;
        float rSquared = radius * radius;
        // Only one quadrant is looped and each offset is mirrored to the other three. Alpha is 1
        // minus squared distance over squared radius, e.g. radius 4 and offset (2,0) give 1 - 4/16
        // = 0.75; offsets at or past the radius are skipped.
        for (int dx = 0; dx < radius; dx++)
            for (int dy = 0; dy < radius; dy++)
            {
                float v = (dx * dx + dy * dy) / rSquared;
                if (v < 1f)
                {
                    color.a = 1f - v;
                    if (targetPic.GetPixel(x + dx, y + dy).a < color.a)
                    {
                        targetPic.SetPixel(x + dx, y + dy, color);
                    }
                    if (targetPic.GetPixel(x + dx, y - dy).a < color.a)
                    {
                        targetPic.SetPixel(x + dx, y - dy, color);
                    }
                    if (targetPic.GetPixel(x - dx, y + dy).a < color.a)
                    {
                        targetPic.SetPixel(x - dx, y + dy, color);
                    }
                    if (targetPic.GetPixel(x - dx, y - dy).a < color.a)
                    {
                        targetPic.SetPixel(x - dx, y - dy, color);
                    }
                }
            }
    }

    static void DrawRect(int startX, int startY, int endX, int endY, int Width, Texture2D targetPic)
    {
        int dx = endX - startX;
        int dy = endY - startY;
        
        // (-dy, dx) is the segment direction turned 90 degrees; scaled to Width it gives the
        // half-thickness offset used for the four corners.
        int tx = -dy;
        int ty = dx;
        
        Vector2 perpDir = new Vector2(tx, ty).normalized;
        tx = Mathf.FloorToInt((perpDir * Width).x);
        ty = Mathf.FloorToInt((perpDir * Width).y);
        
        int p1x = startX + tx;
        int p1y = startY + ty;
        int p2x = startX - tx;
        int p2y = startY - ty;
        int p3x = endX + tx;
        int p3y = endY + ty;
        int p4x = endX - tx;
        int p4y = endY - ty;
        
        int topX = 0;
        int btmX = PicSize;
        
        // The scan box is the segment's extent grown by Width on each side and clamped to the
        // texture.
        if (startX > endX)
        {
            topX = Mathf.Clamp(endX - Width, 0, PicSize);
            btmX = Mathf.Clamp(startX + Width, 0, PicSize);
        }
        else
        {
            btmX = Mathf.Clamp(endX + Width, 0, PicSize);
            topX = Mathf.Clamp(startX - Width, 0, PicSize);
        }
        
        int topY = 0;
        int btmY = PicSize;
        
        if (startY > endY)
        {
            topY = Mathf.Clamp(endY - Width, 0, PicSize);
            btmY = Mathf.Clamp(startY + Width, 0, PicSize);
        }
        else
        {
            btmY = Mathf.Clamp(endY + Width, 0, PicSize);
            topY = Mathf.Clamp(startY - Width, 0, PicSize);
        }

        float maxDotSqr = (dx * dx + dy * dy) * (Width * Width);
        Color color = Color.clear;
        
        for (int x = topX; x < btmX; x++)
        {
            for (int y = topY; y < btmY; y++)
            {
                // A pixel lies between two opposite edges when its cross products with them do not
                // differ in sign; this test checks the two end edges, the next one the two long
                // sides.
                if (GetCross(p1x, p1y, p2x, p2y, x, y) * GetCross(p4x, p4y, p3x, p3y, x, y) < 0)
                {
                    continue;
                }
                if (GetCross(p2x, p2y, p4x, p4y, x, y) * GetCross(p3x, p3y, p1x, p1y, x, y) < 0)
                {
                    continue;
                }
                
                // The dot with the unnormalized perpendicular equals segment length times distance
                // from the line, so dividing its square by length squared times Width squared
                // leaves (distance/Width)². E.g. dx 10, dy 0, Width 4, pixel 2 above: 20² /
                // (100·16) = 0.25, alpha 0.75, matching the caps.
                int dot = MathUtil.GetVector2Dot(-dy, dx, x - startX, y - startY);
                color.a = 1 - Mathf.Abs(dot * dot / maxDotSqr);
                if (targetPic.GetPixel(x, y).a < color.a)
                {
                    targetPic.SetPixel(x, y, color);
                }
            }
        }
    }

    /// <summary>
    /// Z component of (p2 - p1) × (p - p1); its sign tells which side of the line p1→p2 the point
    /// lies on, and zero means on it.
    /// </summary>
    static int GetCross(int p1x, int p1y, int p2x, int p2y, int px, int py)
    {
        return (p2x - p1x) * (py - p1y) - (px - p1x) * (p2y - p1y);
    }
}
