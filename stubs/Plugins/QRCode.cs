/*
 * Stand-in of the QR code plug-in's Unity renderer (no registry serves it): paints QRCoder's
 * module matrix into a Texture2D, each module pixelsPerModule pixels wide, dark or light, with or
 * without the 4-module quiet zone that QRCoder puts around the code.
 */
using QRCoder;
using UnityEngine;

public class QRCode
{
    const int QuietZone = 4;
    readonly QRCodeData data;

    public QRCode(QRCodeData data)
    {
        this.data = data;
    }

    public Texture2D GetGraphic(int pixelsPerModule, Color darkColor, Color lightColor, bool drawQuietZones)
    {
        int skip = drawQuietZones ? 0 : QuietZone;
        int modules = data.ModuleMatrix.Count - 2 * skip;
        int size = modules * pixelsPerModule;
        var texture = new Texture2D(size, size) { name = "QRCode" };
        for (int row = 0; row < modules; row++)
            for (int col = 0; col < modules; col++)
            {
                Color color = data.ModuleMatrix[row + skip][col + skip] ? darkColor : lightColor;
                // Texture rows count from the bottom, so the first matrix row is painted at the top.
                int top = size - (row + 1) * pixelsPerModule;
                for (int y = 0; y < pixelsPerModule; y++)
                    for (int x = 0; x < pixelsPerModule; x++)
                        texture.SetPixel(col * pixelsPerModule + x, top + y, color);
            }
        texture.Apply();
        return texture;
    }
}
