using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
namespace FenroZa.com.Zebra5.Print.FreeDesign
{
    //マウスポインタの状態を表す列挙体
    public enum zMouseMode
    {
        Data, Arrow, Label, Line, Image
    }
}
