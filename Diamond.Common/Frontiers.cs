/*
 * Two WPF shapes that rebuild their outline each time DefiningGeometry is read, as one closed
 * PathFigure inside a PathGeometry. FrontierLabel traces a rectangle from the element's own Width
 * and Height, so its size comes from layout properties. CustomTriangle traces a triangle whose
 * extent comes only from its Size dependency property. Each geometry holds a single figure, so the
 * EvenOdd fill rule fills the whole interior.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;

namespace Diamond.Common
{
    public class FrontierLabel : Shape
    {
        private double size = 10;

        public FrontierLabel()
        {
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Create a list of Lines to draw
                List<PathFigure> pathFigureCollection = new List<PathFigure>(1);

                // Draw a rectangle
                Point Point0 = new Point(0, 0);
                Point Point1 = new Point(0, Height);
                Point Point2 = new Point(Width, Height);
                Point Point3 = new Point(Width, 0);

                List<PathSegment> segmentCollection = new List<PathSegment>(4);
                segmentCollection.Add(new LineSegment(Point0, true));
                segmentCollection.Add(new LineSegment(Point1, true));
                segmentCollection.Add(new LineSegment(Point2, true));
                segmentCollection.Add(new LineSegment(Point3, true));


                // Passing true for isClosed draws the edge from Point3 back to Point0, so the four
                // segments plus the closing edge give all four sides.
                PathFigure pathFigure = new PathFigure(Point0, segmentCollection, true);
                pathFigureCollection.Add(pathFigure);

                Geometry myGeometry = new PathGeometry(pathFigureCollection, FillRule.EvenOdd, null);

                return myGeometry;
            }
        }
    }

    public class CustomTriangle : Shape
    {
        public CustomTriangle()
        {
        }

        /// <summary>
        /// Registered without metadata, so Size starts at 0 and the triangle is a single point
        /// until Size is set.
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            "Size",
            typeof(Double),
            typeof(CustomTriangle));

        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                Point Point0 = new Point(0, 0);
                Point Point1 = new Point(Size, 0);
                // WPF's y axis points down, so the apex lies below the top edge. For example, Size
                // 10 gives (0,0), (10,0) and (5,10): a triangle pointing down.
                Point Point2 = new Point((Size / 2), Size);

                List<PathSegment> segmentCollection = new List<PathSegment>(3);
                segmentCollection.Add(new LineSegment(Point0, true));
                segmentCollection.Add(new LineSegment(Point1, true));
                segmentCollection.Add(new LineSegment(Point2, true));

                // Create a list of Lines to draw
                List<PathFigure> pathFigureCollection = new List<PathFigure>(1);
                PathFigure pathFigure = new PathFigure(Point0, segmentCollection, true);
                pathFigureCollection.Add(pathFigure);
                 
                Geometry myGeometry = new PathGeometry(pathFigureCollection, FillRule.EvenOdd, null);

                return myGeometry;
            }
        }
    }
}
