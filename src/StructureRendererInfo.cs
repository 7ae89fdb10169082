/*
 * Defines serializable render data: per-cell shape, position, side flags and four indices, grouped
 * with an area, a period, a timer and a next counter.
 */
using UnityEngine;

/* 描画関数で利用する情報を保存するために用いる構造体 */
[System.Serializable]
public struct StructureRendererCell {
    public StructureShape	shape;
    public IntVector3		position;
    public RenderSide		side;
    public int				index1;
    public int				index2;
    public int				index3;
    public int				index4;
}
[System.Serializable]
public struct StructureRendererInfo {
	public IntBounds			 area;
	public StructureRendererCell[] cells;
	public float				 period;
	public float				 timer;
	public int					 next;
}
