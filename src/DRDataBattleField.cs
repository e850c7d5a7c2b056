/*
 * Holds a battlefield cell's column and row, fixed at construction, plus its world position.
 */
using UnityEngine;

public class DRDataBattleField 
{
    public DRDataBattleField(int colmn, int row, Vector3 pos)
    {
        Colmn = colmn;
        Row = row;
        Pos = pos;
    }

    public int Colmn { get; private set; }
    public int Row { get; private set; }
    /// <summary>
    /// Unlike Colmn and Row, this is a public field, so callers can reposition it.
    /// </summary>
    public Vector3 Pos;
}
