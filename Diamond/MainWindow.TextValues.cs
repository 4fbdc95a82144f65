using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Models;

namespace Diamond
{
    public partial class MainWindow
    {
        #region Element numbering

        /// <summary>
        /// Generates the numbers (SAFIR labels) of the visible elements of the plotted kinds, at the centre of each element
        /// </summary>
        /// <param name="withDisplacement">true to place the numbers on the displaced shape</param>
        /// <returns>the texts of the element numbers</returns>
        private TextGroupVisual3D GenElementsNumbering(bool withDisplacement)
        {
            // Positions are read by node number, so both lists must share that numbering.
            List<Point3D> nodes = withDisplacement ? GetDispNodes() : ListNodes;
            var texts = new List<TextModel3D>();

            if (ElementsButtonMenuBeams.IsChecked)
            {
                for (int i = 0; i < NbBeams; i++)
                {
                    if (Beams[i].Visible)
                        texts.Add(new TextModel3D(Beams[i].Etiquette.ToString(), ElementCentre(nodes, Beams[i].Node1, Beams[i].Node2)));
                }
            }

            if (ElementsButtonMenuTrusses.IsChecked)
            {
                for (int i = 0; i < NbTrusses; i++)
                {
                    if (Trusses[i].Visible)
                        texts.Add(new TextModel3D(Trusses[i].Etiquette.ToString(), ElementCentre(nodes, Trusses[i].Node1, Trusses[i].Node2)));
                }
            }

            if (ElementsButtonMenuShells.IsChecked)
            {
                for (int i = 0; i < NbShells; i++)
                {
                    if (Shells[i].Visible)
                        texts.Add(new TextModel3D(Shells[i].Etiquette.ToString(), ElementCentre(nodes, Shells[i].Node1, Shells[i].Node2, Shells[i].Node3, Shells[i].Node4)));
                }
            }

            if (ElementsButtonMenuSprings.IsChecked)
            {
                for (int i = 0; i < NbSprings; i++)
                {
                    if (!Springs[i].Visible)
                        continue;
                    // The second end of a spring is a point out of the model: it moves with the first node
                    Point3D first = nodes[Springs[i].Node1];
                    // Node2 is a point, not a node number. Adding node 1's displacement keeps the
                    // spring's length; the shift is zero when withDisplacement is false, since
                    // both lists are then ListNodes.
                    Point3D second = Springs[i].Node2 + (first - ListNodes[Springs[i].Node1]);
                    texts.Add(new TextModel3D(Springs[i].Etiquette.ToString(), first + (second - first) / 2));
                }
            }

            // Solid numbers also show when the solids button is on, even if the menu entry is
            // unchecked.
            if (ElementsButtonMenuSolids.IsChecked || SolidsButton.IsChecked.GetValueOrDefault())
            {
                for (int i = 0; i < NbSolids; i++)
                {
                    if (!Solids[i].Visible)
                        continue;
                    Solid s = Solids[i];
                    Point3D centre;
                    // In 2D a solid uses four nodes. In 3D, Node5 == -1 or Node7 == -1 limits it
                    // to four or six nodes; otherwise all eight count.
                    if (NDim == 2)
                        centre = ElementCentre(nodes, s.Node1, s.Node2, s.Node3, s.Node4);
                    else if (s.Node5 == -1)
                        centre = ElementCentre(nodes, s.Node1, s.Node2, s.Node3, s.Node4);
                    else if (s.Node7 == -1)
                        centre = ElementCentre(nodes, s.Node1, s.Node2, s.Node3, s.Node4, s.Node5, s.Node6);
                    else
                        centre = ElementCentre(nodes, s.Node1, s.Node2, s.Node3, s.Node4, s.Node5, s.Node6, s.Node7, s.Node8);
                    texts.Add(new TextModel3D(s.Etiquette.ToString(), centre));
                }
            }

            // The text lies in the screen plane, with right = up × (−look). Its scale is one over
            // the viewport diagonal, e.g. 800 × 600 gives 1/1000.
            return new TextGroupVisual3D(texts, PlotFont.Name, (double)PlotFont.Size, Colors.Blue,
                Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection,
                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);
        }

        /// <summary>
        /// Centre of the given nodes of an element; node numbers below zero (absent nodes) are skipped
        /// </summary>
        /// <param name="nodes">positions of the nodes</param>
        /// <param name="elementNodes">node numbers of the element</param>
        /// <returns>the mean position of the nodes</returns>
        private static Point3D ElementCentre(List<Point3D> nodes, params int[] elementNodes)
        {
            double x = 0, y = 0, z = 0;
            int count = 0;
            foreach (int n in elementNodes)
            {
                if (n < 0)
                    continue;
                x += nodes[n].X;
                y += nodes[n].Y;
                z += nodes[n].Z;
                count++;
            }
            // With no valid node the centre is the origin, which avoids a division by zero. Nodes
            // (0,0,0), (2,0,0), (2,2,0), (0,2,0) give (1,1,0).
            return count == 0 ? new Point3D() : new Point3D(x / count, y / count, z / count);
        }

        #endregion

        #region Temperature values

        /// <summary>
        /// Generates the temperatures of the current time step at the visible nodes whose labels are activated, while the temperatures are plotted
        /// </summary>
        /// <returns>the texts of the temperatures</returns>
        private TextGroupVisual3D GenTempValues()
        {
            var texts = new List<TextModel3D>();

            // Without plotted temperatures or a selected time step, the group is returned empty.
            if (Temperature && Times.SelectedIndex >= 0)
            {
                double[] temperatures;
                // The source depends on the scenario and on the number of sections; with several
                // sections, the selected one picks the series.
                if (TypeScenario == Scenario.OldTemperat)
                    temperatures = StepsTempOld[Times.SelectedIndex].Temperatures;
                else if (NumberSections == NumberSections.Single)
                    temperatures = StepsTemp[Times.SelectedIndex].Temperatures;
                else
                    temperatures = SecsTemp[SectionsSelection.SelectedIndex].StepTemps[Times.SelectedIndex].Temperatures;

                // Normalised so that LabelsOffset is a length along the rotated up direction.
                Vector3D up = Rot.Transform(Camera.UpDirection);
                up.Normalize();
                double offset = (double)LabelsOffset;

                // Both bounds apply, so a shorter temperature array is never read past its end.
                for (int i = 0; i < NbNodes && i < temperatures.Length; i++)
                {
                    // A node missing from LabelsActivatedInNodes counts as not activated.
                    if (!NodesVisible[i] || !LabelsActivatedInNodes.TryGetValue(i, out bool active) || !active)
                        continue;
                    // "0" rounds to a whole degree, e.g. 512.6 gives "513 °C".
                    texts.Add(new TextModel3D(temperatures[i].ToString("0") + " °C", ListNodes[i] + offset * up));
                }
            }

            return new TextGroupVisual3D(texts, PlotFont.Name, (double)PlotFont.Size, Colors.Black,
                Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection,
                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);
        }

        #endregion
    }
}
