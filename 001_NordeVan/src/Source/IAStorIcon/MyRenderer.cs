using System.Drawing;
using System.Windows.Forms;

namespace IAStorIcon
{
    class MyRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderItemCheck( ToolStripItemImageRenderEventArgs e )
        {
            base.OnRenderItemCheck( e );

            if( e.Item is ToolStripMenuItem && System.Windows.Forms.SystemInformation.HighContrast )
            {
                Color fillColor = SystemColors.MenuHighlight;

                //Determine whether the selected color is monochrome
                //if it does, it was white
                if( fillColor.ToArgb() == Color.Black.ToArgb() )
                {
                    fillColor = Color.White;
                }

                Rectangle r1 = new Rectangle( PixelFromTheTopLeftForDrawingArtifacts, 1, ART_CONSTS_AT_HI_CONTRAST, ART_CONSTS_AT_HI_CONTRAST );
                Rectangle r2 = new Rectangle(
                        PixelFromTheTopLeftForDrawingArtifacts + 1,
                        2,
                        ART_CONSTS_AT_HI_CONTRAST - 2,
                        ART_CONSTS_AT_HI_CONTRAST - 2 );

                using( SolidBrush shadowBrush = new SolidBrush( SystemColors.WindowFrame ) )
                using( SolidBrush backgroundBrush = new SolidBrush( fillColor ) )
                {
                    e.Graphics.FillRectangle( shadowBrush, r1 );
                    e.Graphics.FillRectangle( backgroundBrush, r2 );
                }

                e.Graphics.DrawImage( e.Image, new Point( 5, 3 ) );
            }
        }

        // constants making the drawing artifacts in the function above easier to grok
        const int PixelFromTheTopLeftForDrawingArtifacts = 3;
        const int ART_CONSTS_AT_HI_CONTRAST = 20;
    }
}
