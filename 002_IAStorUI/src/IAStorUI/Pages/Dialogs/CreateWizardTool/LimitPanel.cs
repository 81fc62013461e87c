using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using IAStorUtil;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    /// <summary>
    /// Defines a strict (limiting) vertical panel which trims down the 
    /// heights of all children to guarantee that the they all fit
    /// within the vertical constraint. 
    /// 
    /// Children may additionally be flagged with a limit parameter, 
    /// which if flagged, represents the preferred minimum height for 
    /// that child even if the height gets squished. Limits are in terms
    /// even before any margins are applied.
    /// </summary>
    ///<remarks>This class does not inherit from the regular LimitPanel class because it requires different behavior</remarks>
    internal class LimitPanel : Panel
    {
         /// <summary>
        /// Defines the limiting height for the added dependency property for specific child
        /// elements.
        /// </summary>
        public static DependencyProperty MinimumHeightIfNeededProperty;

        /// <summary>
        /// The height that all children should fit within.  This value is saved from
        /// an existing measurement if/when an unconstrained measurement is performed,
        /// such as that occurring within a ScrollViewer.
        /// </summary>
        private double heightConstraint = 0;

        /// <summary>
        /// The static constructor warms up all the dependency properties for this object
        /// </summary>
        static LimitPanel()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
            metadata.AffectsArrange = true;
            metadata.AffectsMeasure = true;

            // No default value is given, so the property defaults to 0 for double, and 0 means no
            // limit. Changing the value triggers a new measure and arrange.
            MinimumHeightIfNeededProperty = DependencyProperty.RegisterAttached("MinimumHeightIfNeeded", typeof(double), typeof(LimitPanel), metadata);
        }

        /// <summary>
        /// Attaches some property value that qualifies for specific children
        /// within this panel a limit that represents the preferred minimum
        /// height that the child should be, even if stretched or reduced.
        /// The limit is given in terms even before any margins/padding/borders 
        /// are included
        /// </summary>
        public static void SetMinimumHeightIfNeeded(UIElement element, double value)
        {
            element.SetValue(MinimumHeightIfNeededProperty, value);
        }

        /// <summary>
        /// Returns the property value that represents the desired limiting height for
        /// a specific child with respect to the parent panel.  This is different than 
        /// the measured value of DesiredSize which takes much more into account.
        /// </summary>
        public static double GetMinimumHeightIfNeeded(UIElement element)
        {
            return (double)element.GetValue(MinimumHeightIfNeededProperty);
        }

        /// <summary>
        /// Defines the measurement process implemented for this specific Panel
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The default height is considered to be 0 before measurement
            double height = 0;
            double width = 0;

            // This list stores all children which have a limiting height assigned.
            // We build it during a loop the first time through but after that 
            // we use it again without rebuilding it until we need to re-measure
            // all the children again.
            List<FrameworkElement> listOfChildrenByMinHeight = new List<FrameworkElement>();

            // A finite height is stored in heightConstraint. Under an infinite height, such as
            // inside a ScrollViewer, the last finite value keeps being used. If no finite height
            // was ever seen, a ScrollViewer parent has its vertical scrollbar disabled until
            // ArrangeOverride sets it back to Auto.
            if (availableSize.Height != Double.PositiveInfinity)
            {
                // We're getting a constraint height, which should be our limit - so we
                // save that off here for future reference.  Future re-measures need
                // to identify this indirectly via hacks like seeing if the height is 0
                // and the parent is a ScrollViewer
                heightConstraint = availableSize.Height;
            }
            else if (Math.Abs(heightConstraint) < HelperParameters.ToleranceDeltaValue)
            {
                // it's infinity and our height has never been identified before.
                // This is the only possible hack to define the state that we don't
                // want to see this control as a LimitPanel anymore. For now, do this 
                // if the parent is ScrollViewer, but otherwise can do something custom
                // however.
                if (this.Parent is ScrollViewer)
                {
                    ((ScrollViewer)this.Parent).VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }

            // check children to see if they are FrameworkElements
            bool childrenNotFrameworkElements = false;
            // If even one child is not a FrameworkElement, no child is measured and the panel
            // reports a size of 0 x 0.
            foreach (UIElement child in this.Children)
            {
                // Any child which is not a FrameworkElement is not included in the Measurement logic
                if (!(child is FrameworkElement))
                {
                    childrenNotFrameworkElements = true;
                }
            }

            // if no children are not FrameworkElements
            if (!childrenNotFrameworkElements)
            {
                // This is the total height reserved for limited children. Each one adds the
                // smaller of its desired height and its limit plus margins.
                double extraHeight = 0;

                // the maximum width of any children may limit the panel's width itself
                // so we want to measure it
                Size constraint = new Size(availableSize.Width, Double.PositiveInfinity);

                // Loop through each of our Children and determine how big they are
                // using a measurement size of infinity for height and max possible
                // width per our width constraint. We can determine the total height
                // and width of all children along the way.
                foreach (FrameworkElement child in Children)
                {
                    // Do a measurement on the child
                    child.Measure(constraint);

                    // get the desired size of the child
                    double minHeight = GetMinimumHeightIfNeeded(child);

                    // Cap the width if the child is wider than any before it
                    if (child.DesiredSize.Width > width)
                    {
                        width = child.DesiredSize.Width;
                    }

                    // if it doesn't have a limiting height then we'll add its entire height
                    // to our total
                    if (Math.Abs(minHeight) < HelperParameters.ToleranceDeltaValue)
                    {
                        // A limit within tolerance of 0 counts as unlimited, so the child's whole
                        // desired height is reserved.
                        height += child.DesiredSize.Height;
                    }

                        // Add these added dependency properties to our Children list
                    else
                    {
                        // The limit excludes margins but DesiredSize includes them. The margins
                        // are added here so the two can be compared.
                        minHeight += child.Margin.Bottom;
                        minHeight += child.Margin.Top;

                        // A child that is already shorter than its limit reserves only what it
                        // wants.
                        if (child.DesiredSize.Height < minHeight)
                        {
                            extraHeight += child.DesiredSize.Height;
                        }
                        else
                        {
                            extraHeight += minHeight;
                        }

                        // Only limited children are measured a second time.
                        listOfChildrenByMinHeight.Add(child);
                    }
                }

                // the amount of height any children may be remeasured to
                double childHeight;

                // if we can support an infinite supply of height                
                if (Math.Abs(heightConstraint) < HelperParameters.ToleranceDeltaValue)
                {
                    // subtract the child values that don't need remeasuring from the current available height
                    // leaving us with the height ready to be carved up
                    childHeight = availableSize.Height - height - extraHeight;
                }
                else
                {
                    // otherwise, we can support a finite amount of height
                    childHeight = heightConstraint - height - extraHeight;
                }

                // we need to sort the children who will require remeasuring by whoever wants the most extra height and space
                listOfChildrenByMinHeight.Sort(CompareScrollItemsByNeededExtraHeight);

                // Loop through each of the limited children and remeasure them
                // within the height that remains available.
                foreach (FrameworkElement child in listOfChildrenByMinHeight)
                {
                    // Initialize the child's new size constraint to infinity
                    double childNewHeight = Double.PositiveInfinity;
                    // The list is sorted ascending by how far the desired height exceeds the
                    // minimum, so children wanting the least surplus draw from childHeight first.
                    // If no finite height was ever recorded, childHeight is infinite and every
                    // child keeps its unconstrained height.
                    double minHeight = GetMinimumHeightIfNeeded(child);

                    minHeight += child.Margin.Bottom;
                    minHeight += child.Margin.Top;

                    // Find out how much height the child actually wants
                    double desiredHeight = child.DesiredSize.Height - minHeight;

                    // If we've already allocated our surplus of extra height for the child, we need to correctly adjust the height of our child
                    // by subtracting its top margin.
                    if (desiredHeight <= 0)
                    {
                        // This removes exactly what the first pass reserved for the child, which
                        // was its desired height. The child is then remeasured with unlimited
                        // height.
                        extraHeight -= child.DesiredSize.Height;
                    }
                    else if (desiredHeight <= childHeight)
                    {
                        // if the desiredHeight is less than or equal to our amount of remaining available height, it is ok for the child to remain bigger than 
                        // it's minimum height.  Subtract the child's top margin from our remaining height to account for this new child's full size then.
                        extraHeight -= minHeight;

                        // subtract this child's additional height from my available height    
                        childHeight -= desiredHeight;
                    }
                    else
                    {
                        // attempting to divvy out extra height to children here
                        childNewHeight = GetMinimumHeightIfNeeded(child);

                        // When no height remains, the child is squeezed to its bare limit.
                        if (childHeight > 0)
                        {
                            // The child takes a share of what is left in proportion to its
                            // reservation. For example, with a limit of 40 and margins of 5 + 5,
                            // minHeight is 50. With extraHeight at 100 and childHeight at 30, the
                            // result is 40 + 0.5 * 30 = 55, and 65 once the margins are added
                            // below. Neither extraHeight nor childHeight is reduced here, so later
                            // children are divided against the same totals.
                            childNewHeight += (minHeight / (extraHeight)) * childHeight;
                        }
                    }

                    // considering any margin the child wants, add that child to the distribution of extra vertical space
                    childNewHeight += child.Margin.Top + child.Margin.Bottom;

                    // create a measurement constraint for this child's height and remeasure it
                    Size sizeConstraint = new Size(availableSize.Width, childNewHeight);
                    // The DesiredSize from this second measure is what the height total and
                    // ArrangeOverride use.
                    child.Measure(sizeConstraint);

                    // update my total height based on the child's new height that has been figured out
                    height += child.DesiredSize.Height;
                }
            }
            // The width is the widest child from the first pass. The height can exceed the
            // constraint when the limits themselves do not fit.
            return new Size(width, height);
        }
        /// Provides the algorithm for sorting to give the child element who would like the most extra height and remaining space the first priority ranking
        private static int CompareScrollItemsByNeededExtraHeight(FrameworkElement x, FrameworkElement y)
        {
            double xMinHeight = GetMinimumHeightIfNeeded(x);
            xMinHeight += x.Margin.Top;
            xMinHeight += x.Margin.Bottom;

            double yMinHeight = GetMinimumHeightIfNeeded(y);
            yMinHeight += y.Margin.Top;
            yMinHeight += y.Margin.Bottom;
            
            double xDiff = x.DesiredSize.Height - xMinHeight;
            double yDiff = y.DesiredSize.Height - yMinHeight;

            // The comparison is ascending, so the child whose desired height exceeds its minimum
            // by the least sorts first.
            return xDiff.CompareTo(yDiff);
        }

        /// <summary>
        /// Define the arrangement process implemented for this specific Panel
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // check children to see if they are FrameworkElements
            bool childrenNotFrameworkElements = false;
            // As in measure, a single child that is not a FrameworkElement means nothing is
            // arranged.
            foreach (UIElement child in this.Children)
            {
                // Any child which is not a FrameworkElement is not included in the Measurement logic
                if (!(child is FrameworkElement))
                {
                    childrenNotFrameworkElements = true;
                }
            }

            // if all children are frameworkElements
            if (!childrenNotFrameworkElements)
            {
                // Start arranging from the origin
                Point next = new Point();
                
                // Go through all the children
                foreach (FrameworkElement child in this.Children) 
                {
                    // move forward safety checking this child
                    if (child != null)
                    {
                        // the rectangle size will be at least what the child wants, but
                        // we'll give it the full width given to this panel
                        Size desiredSize = child.DesiredSize;
                        // Every child is given the panel's full width whatever it asked for. Only
                        // the height follows its desired size.
                        desiredSize.Width = finalSize.Width;

                        // Check for a VerticalAlignment option of Bottom and adjust the child's
                        // rectangle in such a way to make it bottom-aligned
                        Rect rect;
                        if (child.VerticalAlignment == VerticalAlignment.Bottom)
                        {
                            // Bottom-aligned children are pinned to the panel's bottom edge and do
                            // not advance the stacking point, so they can overlap stacked
                            // children.
                            rect = new Rect(new Point() {X=0.0, Y= finalSize.Height - child.DesiredSize.Height}, desiredSize);
                        }
                        else
                        {
                            // create a rectangle for the child which may extend below the bounds of what 
                            // the parent currently could support here.  We trust that a scroll viewer parent
                            // would handle that situation elsewhere
                            rect = new Rect(next, desiredSize);
                            // Only stacked children move the next origin down.
                            next.Offset(0.0, rect.Height);
                        }

                        // hit the child with the desired rectangle
                        child.Arrange(rect);
                    }
                }

                // if parent is ScrollViewer
                if (this.Parent is ScrollViewer)
                {
                    // return scrollbar for ScrollViewer for future disabled calls
                    ((ScrollViewer)this.Parent).VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
            }

            // finalSize is returned unchanged, even when the stacked children run past it.
            return finalSize;
        }
    }
}
