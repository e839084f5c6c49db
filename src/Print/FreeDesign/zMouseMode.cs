/*
 * Defines the five mouse pointer modes used by free-design printing.
 */
namespace FenroZa.com.Zebra5.Print.FreeDesign
{
    //マウスポインタの状態を表す列挙体
    public enum zMouseMode
    {
        Data, Arrow, Label, Line, Image
    }
}
