/*
 * Draws a set of short text labels in 3D, one flat textured square per character. Each distinct
 * character is rendered once into a DiffuseMaterial and cached. transformations_Changed rebuilds
 * the whole content, batching every square of the same character into shared MeshGeometry3D
 * objects. The rebuild runs from the constructor, from ChangeFont, and whenever the rotation or
 * scale transform raises Changed while its handlers are attached. Label text, position and line
 * level come from TextModel3D items in the list passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows;

namespace Diamond.Common.Models
{
    public class TextGroupVisual3D : ModelVisual3D
    {
        /// <summary>
        /// The brush is frozen in the constructor and captured by each cached material. Assigning a
        /// new brush therefore only affects characters rendered after baseMaterials is emptied, as
        /// ChangeFont does.
        /// </summary>
        public Brush brush;
        public string font;
        public double old_scale;
        public Vector3D over;
        public Vector3D up;
        public double ratio;
        public double fontSize;
        public RotateTransform3D rotation;
        public ScaleTransform3D scale;
        public int marginForText;
        public HorizontalAlignment horizontalAlignment = HorizontalAlignment.Right;
        public VerticalAlignment verticalAlignment = VerticalAlignment.Bottom;

        /// <summary>
        /// Holds the caller's list itself, not a copy, so labels the caller adds or removes appear
        /// at the next rebuild.
        /// </summary>
        private readonly List<TextModel3D> TextModels;
        /// <summary>
        /// Survives across rebuilds, so each character is rasterized once per font; ChangeFont
        /// empties it.
        /// </summary>
        private Dictionary<char, DiffuseMaterial> baseMaterials = new Dictionary<char, DiffuseMaterial>();
        private readonly Model3DGroup model = new Model3DGroup();
        private Model3DCollection models = new Model3DCollection();
        /// <summary>
        /// These texture points match, in order, the four corners GetPositions returns. The first
        /// corner gets the bottom-left of the glyph image, and the second, one size step along up,
        /// gets its top-left.
        /// </summary>
        private readonly PointCollection textTexturesCoordinate = new PointCollection(4) { new Point(0, 1), new Point(0, 0), new Point(1, 1), new Point(1, 0) };

        /// <summary>
        /// Defaults are font size 12, black text, reading along +X with +Z up, ratio 1,
        /// right/bottom alignment, an identity rotation and a unit scale.
        /// </summary>
        public TextGroupVisual3D()
            : this(new List<TextModel3D>(), "arial", 12, Colors.Black, new Vector3D(1, 0, 0), new Vector3D(0, 0, 1), 1,
            HorizontalAlignment.Right, VerticalAlignment.Bottom, new RotateTransform3D(new QuaternionRotation3D()), new ScaleTransform3D())
        {
        }

        /// <summary>
        /// Subscribes to both transforms' Changed events, then builds the content at once so the
        /// labels already in textsModel appear. The transforms are kept as given, so any code
        /// changing them triggers a rebuild.
        /// </summary>
        public TextGroupVisual3D(List<TextModel3D> textsModel, string font, double fontSize, Color textColor, Vector3D over, Vector3D up, double ratio,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, RotateTransform3D rotation, ScaleTransform3D scale)
        {
            TextModels = textsModel;
            this.font = font;
            this.fontSize = fontSize;
            brush = new SolidColorBrush(textColor);
            brush.Freeze();
            this.over = over;
            this.up = up;
            this.ratio = ratio;
            this.horizontalAlignment = horizontalAlignment;
            this.verticalAlignment = verticalAlignment;
            this.rotation = rotation;
            this.scale = scale;
            this.rotation.Changed += transformations_Changed;
            this.scale.Changed += transformations_Changed;
            transformations_Changed(null, null);
        }

        /// <summary>
        /// Removes both handlers first so they are never attached twice, then reattaches them only
        /// while the visual has a parent. Transform changes made while detached cause no rebuild,
        /// and reattaching does not rebuild either.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            rotation.Changed -= transformations_Changed;
            scale.Changed -= transformations_Changed;
            if (VisualTreeHelper.GetParent(this) == null) return;
            rotation.Changed += transformations_Changed;
            scale.Changed += transformations_Changed;
        }

        /// <summary>
        /// Only empties the list. The shown geometry keeps the old labels until the next rebuild
        /// from ChangeFont or a transform change.
        /// </summary>
        public void ClearTextModels()
        {
            TextModels.Clear();
        }

        /// <summary>
        /// Returns one character's square, with side ratiosz * fontSize, as the corners named
        /// top-left, bottom-left, top-right and bottom-right. Example with fontSize 12, ratiosz 1
        /// and Center/Center alignment: the first corner starts at center - 6*vOver - 6*vUp, and
        /// the square spans 12 along vOver and 12 along vUp, so center lies at its middle.
        /// </summary>
        public Point3D[] GetPositions(Point3D center, Vector3D vUp, Vector3D vOver, double ratiosz)
        {
            Point3D lTopLeft, lTopRight, lBottomLeft, lBottomRight;

            double fSize = ratiosz * fontSize;
            double fWidth = fSize;
            // With the default +X over and +Z up, this cross product is (0,-1,0).
            Vector3D vCounterClockWise = Vector3D.CrossProduct(vOver, vUp);

            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            lTopLeft = center - fWidth * vOver;
                            break;
                        case VerticalAlignment.Center:
                            lTopLeft = center - fWidth * vOver - 0.5 * fSize * vUp;
                            break;
                        case VerticalAlignment.Bottom:
                            lTopLeft = center - fWidth * vOver - fSize * vUp;
                            break;
                        default:
                            lTopLeft = center;
                            break;
                    }
                    break;
                case HorizontalAlignment.Center:
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            lTopLeft = center - 0.5 * fWidth * vOver;
                            break;
                        case VerticalAlignment.Center:
                            lTopLeft = center - 0.5 * fWidth * vOver - 0.5 * fSize * vUp;
                            break;
                        case VerticalAlignment.Bottom:
                            lTopLeft = center - 0.5 * fWidth * vOver - fSize * vUp;
                            break;
                        default:
                            lTopLeft = center;
                            break;
                    }
                    break;
                case HorizontalAlignment.Right:
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            lTopLeft = center;
                            break;
                        case VerticalAlignment.Center:
                            lTopLeft = center - 0.5 * fSize * vUp;
                            break;
                        case VerticalAlignment.Bottom:
                            lTopLeft = center - fSize * vUp;
                            break;
                        default:
                            lTopLeft = center;
                            break;
                    }
                    break;
                default:
                    // Stretch alignments, and any other value, leave the first corner at center.
                    lTopLeft = center;
                    break;
            }
            // Shifts the whole square by one font size along the cross product, off the plane
            // through center spanned by over and up.
            lTopLeft += vCounterClockWise * fSize;
            lBottomLeft = lTopLeft + vUp * fSize;
            lTopRight = lTopLeft + vOver * fWidth;
            lBottomRight = lTopLeft + vUp * fSize + vOver * fWidth;
            return new Point3D[] { lTopLeft, lBottomLeft, lTopRight, lBottomRight };
        }

        /// <summary>
        /// Draws the one-character string at the origin of a DrawingVisual with the current font,
        /// size and brush, using invariant culture and left-to-right flow. The visual is then
        /// wrapped in a BitmapCacheBrush so the glyph serves as a cached bitmap texture.
        /// </summary>
        private DiffuseMaterial GetDiffuseMaterial(string letter)
        {
            var formatted = new FormattedText(letter, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(font),
                fontSize, brush);
            DrawingVisual brushVisual = new DrawingVisual();
            using (DrawingContext brushContext = brushVisual.RenderOpen())
            {
                brushContext.DrawText(formatted, new Point(0, 0));
            }
            return new DiffuseMaterial(new BitmapCacheBrush(brushVisual));
        }

        /// <summary>
        /// Emptying baseMaterials before the rebuild forces every character to be re-rendered in
        /// the new font and size. The rebuild also recomputes square size and spacing, which both
        /// depend on fontSize.
        /// </summary>
        public void ChangeFont(string newFont, double newFontSize)
        {
            this.font = newFont;
            this.fontSize = newFontSize;
            baseMaterials.Clear();
            transformations_Changed(null, null);
        }

        /// <summary>
        /// Rebuilds all geometry from scratch: it clears the content, rotates up and over, lays out
        /// each label's characters, appends their squares to per-character meshes and publishes the
        /// meshes as GeometryModel3D children. sender and e are ignored, which lets other methods
        /// call it with nulls.
        /// </summary>
        private void transformations_Changed(object sender, EventArgs e)
        {
            Content = null;
            model.Children = null;
            double temp;
            Point3D currentPosition, fStart2;
            DiffuseMaterial curMaterial;
            MeshGeometry3D curMesh = null;
            // Letter spacing equals the square width GetPositions derives from scale.ScaleX *
            // ratio, so neighbouring characters touch edge to edge.
            double diag = scale.ScaleX * ratio * fontSize;
            int vertPos;
            char letter;
            Point3D[] fPos;
            Dictionary<char, MeshGeometry3D> letterMesh;
            // An empty cache, at the first build or after ChangeFont, also gets a fresh models
            // collection; otherwise the existing one is cleared and reused. letterMesh is local,
            // so meshes never outlive one rebuild while materials do.
            if (baseMaterials.Count == 0)
            {
                baseMaterials = new Dictionary<char, DiffuseMaterial>(256);
                letterMesh = new Dictionary<char, MeshGeometry3D>(256);
                models = new Model3DCollection();
            }
            else
            {
                letterMesh = new Dictionary<char, MeshGeometry3D>(baseMaterials.Count);
                models.Clear();
            }
            // Normalizing keeps square size and spacing in scaled font units whatever the lengths
            // of up and over.
            Vector3D newUp = rotation.Transform(up);
            newUp.Normalize();
            Vector3D newOver = rotation.Transform(over);
            newOver.Normalize();
            foreach (var textModel in TextModels)
            {
                // Centers each string on its point. For "abc", temp is 1, giving offsets -1, 0 and
                // 1 times diag, so "b" sits at center; two letters get -0.5 and 0.5. text must not
                // be null.
                temp = textModel.text.Length * 0.5 - 0.5;

                currentPosition = textModel.center;

                // Lines stack along up by vertPosLevel times ScaleZ * ratio * fontSize. For
                // example, level 2 with ratio 1, unit scale and size 12 moves the label 24 units.
                double vDirDiag = scale.ScaleZ * ratio * fontSize;
                fStart2 = currentPosition + textModel.vertPosLevel * vDirDiag * newUp;
                for (int indText = 0; indText < textModel.text.Length; indText++)
                {
                    letter = textModel.text[indText];
                    currentPosition = fStart2 + (indText - temp) * diag * newOver;
                    // A new material always comes with a new mesh, while a material cached by an
                    // earlier rebuild only needs a mesh in this rebuild's letterMesh. As a result,
                    // letterMesh never holds a key that baseMaterials lacks.
                    if (!baseMaterials.TryGetValue(letter, out curMaterial))
                    {
                        curMaterial = GetDiffuseMaterial(new string(letter, 1));
                        baseMaterials.Add(letter, curMaterial);
                        letterMesh.Add(letter, curMesh = new MeshGeometry3D
                        {
                            Positions = new Point3DCollection(20000),
                            TextureCoordinates = new PointCollection(20000),
                            TriangleIndices = new Int32Collection(30000)
                        });
                    }
                    else
                    {
                        if (!letterMesh.TryGetValue(letter, out curMesh))
                            letterMesh.Add(letter, curMesh = new MeshGeometry3D
                            {
                                Positions = new Point3DCollection(20000),
                                TextureCoordinates = new PointCollection(20000),
                                TriangleIndices = new Int32Collection(30000)
                            });
                    }
                    vertPos = curMesh.Positions.Count;
                    // Counts grow by four per character: 0, 4, …, 19996, 20000. At 20000 the full
                    // mesh goes to models and a fresh one starts, capping each mesh at 5000
                    // squares, matching its collection capacities of 20000 and 30000.
                    if (vertPos > 19996)
                    {
                        models.Add(new GeometryModel3D(curMesh, baseMaterials[letter]));
                        letterMesh[letter] = curMesh = new MeshGeometry3D
                        {
                            Positions = new Point3DCollection(20000),
                            TextureCoordinates = new PointCollection(20000),
                            TriangleIndices = new Int32Collection(30000)
                        };
                        vertPos = 0;
                    }

                    fPos = GetPositions(currentPosition, newUp, newOver, scale.ScaleX * ratio);
                    curMesh.Positions.Add(fPos[0]);
                    curMesh.Positions.Add(fPos[1]);
                    curMesh.Positions.Add(fPos[2]);
                    curMesh.Positions.Add(fPos[3]);

                    // Two triangles share the diagonal from the first to the fourth corner, offset
                    // by vertPos so the indices point at the vertices just added.
                    curMesh.TriangleIndices.Add(vertPos);
                    curMesh.TriangleIndices.Add(vertPos + 3);
                    curMesh.TriangleIndices.Add(vertPos + 1);
                    curMesh.TriangleIndices.Add(vertPos);
                    curMesh.TriangleIndices.Add(vertPos + 2);
                    curMesh.TriangleIndices.Add(vertPos + 3);
                    // Added in the same order as the corners, so each corner gets its texture
                    // point.
                    curMesh.TextureCoordinates.Add(textTexturesCoordinate[0]);
                    curMesh.TextureCoordinates.Add(textTexturesCoordinate[1]);
                    curMesh.TextureCoordinates.Add(textTexturesCoordinate[2]);
                    curMesh.TextureCoordinates.Add(textTexturesCoordinate[3]);
                }
            }
            // Full meshes were added as they filled; this adds each character's last, partly
            // filled mesh.
            foreach (var keyval in letterMesh)
                models.Add(new GeometryModel3D(keyval.Value, baseMaterials[keyval.Key]));
            model.Children = models;
            Content = model;
        }
    }

    /// <summary>
    /// One label: its text is centered on center, and vertPosLevel shifts it along the rotated up
    /// direction in whole scaled font sizes. An empty string adds no geometry.
    /// </summary>
    public class TextModel3D
    {
        public Point3D center;
        public string text;
        public int vertPosLevel;

        public TextModel3D(string text, Point3D center)
        {
            this.text = text;
            this.center = center;
            vertPosLevel = 0;
        }

        public TextModel3D(string text, Point3D center, int vertPosLevel)
        {
            this.text = text;
            this.center = center;
            this.vertPosLevel = vertPosLevel;
        }
    }
}
