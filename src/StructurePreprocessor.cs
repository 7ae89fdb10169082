/*
 * Reads the binary body and skin assets and turns them into the data a StructureBuffer holds. The
 * body asset holds a count followed by 16-byte block records. The skin asset holds 16 skin
 * records, each with a variable number of fixed-size frames. CreateBuffer reads both, passes them
 * to StructurePrePhysics and StructurePreRenderer, and then scans the renderer cells to set
 * flowWater. The frame and skin writers use exactly the layout the readers expect.
 */
using UnityEngine;
using System.IO;
using System.Text;

/// <summary>
/// One placed block as stored in the body asset: three int coordinates and a layer value, read in
/// that order as four Int32s, 16 bytes per record.
/// </summary>
public struct Structure
{
    public int x;
    public int y;
    public int z;
    public int layer;

    /// <summary>
    /// Packs the three coordinate fields into a new IntVector3 and unpacks them on set; since
    /// Structure is a struct, setting this on a copy leaves the original element unchanged.
    /// </summary>
    public IntVector3 position
    {
        get { return new IntVector3(x, y, z); }
        set
        {
            x = value.x;
            y = value.y;
            z = value.z;
        }
    }
}

/// <summary>
/// One skin record as read by ReadSkin: name, shape, layer mask, then a frame array whose length is
/// stored just before the frames.
/// </summary>
public class StructureSkin
{
    public string name;

    public StructureShape shape;

    public int layerMask;

    public StructureSkinFrame[] frames;
}

/// <summary>
/// One entry of a skin's frames array: a float period followed by 26 int slots in top, bottom,
/// side, slope and hidden groups, stored in exactly this order by ReadFrame and WriteFrame, 4 +
/// 26×4 = 108 bytes per frame.
/// </summary>
public class StructureSkinFrame
{
    public float period = 0.25f;

    /// <summary>
    /// Every int slot starts at -1, so a frame created in code without assignments holds -1 in each
    /// one.
    /// </summary>
    public int top = -1;
    public int topBorderC = -1;
    public int topBorderV = -1;
    public int topBorderH = -1;
    public int topBorderB = -1;

    public int bottom = -1;
    public int bottomBorderC = -1;
    public int bottomBorderV = -1;
    public int bottomBorderH = -1;
    public int bottomBorderB = -1;

    public int side = -1;
    public int sideBorderC = -1;
    public int sideBorderV = -1;
    public int sideBorderH = -1;
    public int sideBorderB = -1;

    public int slope = -1;
    public int slopeBorderC = -1;
    public int slopeBorderV = -1;
    public int slopeBorderH = -1;
    public int slopeBorderB = -1;

    public int hidden = -1;
    public int hiddenEdge = -1;
    public int hiddenBorderC = -1;
    public int hiddenBorderV = -1;
    public int hiddenBorderH = -1;
    public int hiddenBorderB = -1;

    /// <summary>
    /// Copies all 27 fields one by one; every field is a value type, so the clone shares nothing
    /// with this frame. A field added to the class must also be added here, in ReadFrame and in
    /// WriteFrame.
    /// </summary>
    public StructureSkinFrame Clone()
    {
        return new StructureSkinFrame()
        {
            period = period,

            top = top,
            topBorderC = topBorderC,
            topBorderV = topBorderV,
            topBorderH = topBorderH,
            topBorderB = topBorderB,

            bottom = bottom,
            bottomBorderC = bottomBorderC,
            bottomBorderV = bottomBorderV,
            bottomBorderH = bottomBorderH,
            bottomBorderB = bottomBorderB,

            side = side,
            sideBorderC = sideBorderC,
            sideBorderV = sideBorderV,
            sideBorderH = sideBorderH,
            sideBorderB = sideBorderB,

            slope = slope,
            slopeBorderC = slopeBorderC,
            slopeBorderV = slopeBorderV,
            slopeBorderH = slopeBorderH,
            slopeBorderB = slopeBorderB,

            hidden = hidden,
            hiddenEdge = hiddenEdge,
            hiddenBorderC = hiddenBorderC,
            hiddenBorderV = hiddenBorderV,
            hiddenBorderH = hiddenBorderH,
            hiddenBorderB = hiddenBorderB,
        };
    }
}

public class StructurePreprocessor : MonoBehaviour
{
    private const string DEFAULT_MAPPING_PATH = "default_skin.bytes";

    /// <summary>
    /// Binary block list read by ReadStructures; when unassigned, ReadStructures returns an empty
    /// array.
    /// </summary>
    public TextAsset body;
    /// <summary>
    /// Binary skin table read by ReadSkins; when unassigned, a default asset is loaded from
    /// Resources instead.
    /// </summary>
    public TextAsset skin;

    public void WriteStructures(Structure[] structures)
    {
    }

    /// <summary>
    /// Layout is an Int32 count followed by that many x, y, z, layer records; for example a count
    /// of 2 takes 4 + 2×16 = 36 bytes. A truncated asset makes ReadInt32 throw
    /// EndOfStreamException.
    /// </summary>
    public Structure[] ReadStructures()
    {
        if (body == null) return new Structure[0];
        using (var stream = new MemoryStream(body.bytes))
        using (var reader = new BinaryReader(stream))
        {
            Structure[] structures = new Structure[reader.ReadInt32()];
            for (int i = 0; i < structures.Length; i++)
            {
                structures[i].x = reader.ReadInt32();
                structures[i].y = reader.ReadInt32();
                structures[i].z = reader.ReadInt32();
                structures[i].layer = reader.ReadInt32();
            }
            return structures;
        }
    }

    StructureSkinFrame ReadFrame(BinaryReader reader)
    {
        // Object initializer expressions run in textual order, so this field order is the on-disk
        // order; it must match WriteFrame exactly or every later value shifts.
        return new StructureSkinFrame()
        {
            period = reader.ReadSingle(),

            top = reader.ReadInt32(),
            topBorderC = reader.ReadInt32(),
            topBorderV = reader.ReadInt32(),
            topBorderH = reader.ReadInt32(),
            topBorderB = reader.ReadInt32(),

            bottom = reader.ReadInt32(),
            bottomBorderC = reader.ReadInt32(),
            bottomBorderV = reader.ReadInt32(),
            bottomBorderH = reader.ReadInt32(),
            bottomBorderB = reader.ReadInt32(),

            side = reader.ReadInt32(),
            sideBorderC = reader.ReadInt32(),
            sideBorderV = reader.ReadInt32(),
            sideBorderH = reader.ReadInt32(),
            sideBorderB = reader.ReadInt32(),

            slope = reader.ReadInt32(),
            slopeBorderC = reader.ReadInt32(),
            slopeBorderV = reader.ReadInt32(),
            slopeBorderH = reader.ReadInt32(),
            slopeBorderB = reader.ReadInt32(),

            hidden = reader.ReadInt32(),
            hiddenEdge = reader.ReadInt32(),
            hiddenBorderC = reader.ReadInt32(),
            hiddenBorderV = reader.ReadInt32(),
            hiddenBorderH = reader.ReadInt32(),
            hiddenBorderB = reader.ReadInt32(),
        };
    }

    StructureSkin ReadSkin(BinaryReader reader)
    {
        StructureSkin skin = new StructureSkin();
        skin.name = reader.ReadString();
        // The shape is stored as its Int32 enum value and is cast without a range check.
        skin.shape = (StructureShape)reader.ReadInt32();
        skin.layerMask = reader.ReadInt32();

        // The frame count precedes the frames; zero gives an empty array, and a negative count
        // makes the array allocation throw.
        int count = reader.ReadInt32();
        skin.frames = new StructureSkinFrame[count];
        for (int i = 0; i < count; i++)
        {
            skin.frames[i] = ReadFrame(reader);
        }

        return skin;
    }

    public StructureSkin[] ReadSkins()
    {
        byte[] bytes = null;
        
        // With no skin asset, falls back to the default skin bundled under Resources, named
        // without its extension as Resources.Load expects.
        if (skin == null)
        {          
            TextAsset txt = Resources.Load<TextAsset>("General/Commons/Structure/res/default_skin");
            bytes = txt.bytes;
        }
        else
        {
            bytes = skin.bytes;
        }

        // Skin names are length-prefixed strings decoded as UTF-8 by ReadString, the form written
        // by BinaryWriter.Write(string) in WriteSkin.
        using (var stream = new MemoryStream(bytes))
        using (var reader = new BinaryReader(stream, Encoding.UTF8))
        {
            // The table holds exactly 16 skins read back to back with no stored count, so the
            // asset must contain at least 16 complete skin records.
            var skins = new StructureSkin[16];
            for (int i = 0; i < skins.Length; i++)
            {
                skins[i] = ReadSkin(reader);
            }
            return skins;
        }
    }

    void WriteFrame(BinaryWriter writer, StructureSkinFrame frame)
    {
        // Same order as ReadFrame: period first, then the 26 ints group by group.
        writer.Write(frame.period);

        writer.Write(frame.top);
        writer.Write(frame.topBorderC);
        writer.Write(frame.topBorderV);
        writer.Write(frame.topBorderH);
        writer.Write(frame.topBorderB);

        writer.Write(frame.bottom);
        writer.Write(frame.bottomBorderC);
        writer.Write(frame.bottomBorderV);
        writer.Write(frame.bottomBorderH);
        writer.Write(frame.bottomBorderB);

        writer.Write(frame.side);
        writer.Write(frame.sideBorderC);
        writer.Write(frame.sideBorderV);
        writer.Write(frame.sideBorderH);
        writer.Write(frame.sideBorderB);

        writer.Write(frame.slope);
        writer.Write(frame.slopeBorderC);
        writer.Write(frame.slopeBorderV);
        writer.Write(frame.slopeBorderH);
        writer.Write(frame.slopeBorderB);

        writer.Write(frame.hidden);
        writer.Write(frame.hiddenEdge);
        writer.Write(frame.hiddenBorderC);
        writer.Write(frame.hiddenBorderV);
        writer.Write(frame.hiddenBorderH);
        writer.Write(frame.hiddenBorderB);
    }

    void WriteSkin(BinaryWriter writer, StructureSkin skin)
    {
        writer.Write(skin.name);
        writer.Write((int)skin.shape);
        writer.Write(skin.layerMask);

        // The frame count is written before the frames so that ReadSkin can size its array first.
        writer.Write(skin.frames.Length);
        for (int i = 0; i < skin.frames.Length; i++)
        {
            WriteFrame(writer, skin.frames[i]);
        }
    }

    public void WriteSkins(StructureSkin[] skins)
    {
    }

    /// <summary>
    /// Builds a StructureBuffer straight from the raw assets; StructureProcessor.ReadBuffer calls
    /// this outside play mode when no compiled buffer is assigned.
    /// </summary>
    public StructureBuffer CreateBuffer()
    {
        Structure[] structures = ReadStructures();
        StructureSkin[] skins = ReadSkins();

        StructureBuffer target = new StructureBuffer();
        target.physicsInfos = StructurePrePhysics.CreatePhysicsInfo(structures, skins);
        target.rendererInfos = StructurePreRenderer.CreateRendererInfo(structures, skins);
        // flowWater starts false and becomes true if any renderer cell is a TransparentBox whose
        // side is anything other than Top; the scan continues after a match, which does not change
        // the result.
        target.flowWater = false;

        for(int i = 0; i < target.rendererInfos.Length; i++)
        {
            for(int j = 0; j < target.rendererInfos[i].cells.Length; j++)
            {
                if(target.rendererInfos[i].cells[j].shape == StructureShape.TransparentBox &&
                    target.rendererInfos[i].cells[j].side != RenderSide.Top)
                {
                    target.flowWater = true;
                }
            }
        }
        return target;
    }
}
