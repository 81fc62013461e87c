/*
 * Overrides menu check-mark drawing so that, in Windows high-contrast mode, a menu item's check
 * image sits on a filled square with a one-pixel frame. The base renderer always draws first, and
 * the overlay then paints over it.
 */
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

                // Traced: the frame square is (3,1) at 20x20 and the fill is (4,2) at 18x18, so
                // one pixel of the WindowFrame colour shows on every side.
                Rectangle shadowRectangle = new Rectangle( PixelFromTheTopLeftForDrawingArtifacts, 1, CheckBoxSizeAtHighContrast, CheckBoxSizeAtHighContrast );
                Rectangle backgroundRectangle = new Rectangle(
                        PixelFromTheTopLeftForDrawingArtifacts + 1,
                        2,
                        CheckBoxSizeAtHighContrast - 2,
                        CheckBoxSizeAtHighContrast - 2 );

                using( SolidBrush shadowBrush = new SolidBrush( SystemColors.WindowFrame ) )
                using( SolidBrush backgroundBrush = new SolidBrush( fillColor ) )
                {
                    e.Graphics.FillRectangle( shadowBrush, shadowRectangle );
                    e.Graphics.FillRectangle( backgroundBrush, backgroundRectangle );
                }

                // The check image is drawn last so it sits on top of both rectangles.
                e.Graphics.DrawImage( e.Image, new Point( 5, 3 ) );
            }
        }

        // constants making the drawing artifacts in the function above easier to grok
        const int PixelFromTheTopLeftForDrawingArtifacts = 3;
        const int CheckBoxSizeAtHighContrast = 20;
    }
}
