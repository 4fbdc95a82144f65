/*
 * Lets the user split the entries of the current element type between two list boxes, Added and
 * NotAdded, and turns that split into what is shown. Entries move on a click, all at once, by
 * swapping the two lists, or by testing each entry's nodes with ValidateSelectionCondition. After
 * every move, SortLists rebuilds both lists in order and updates their counts. ApplySet then reads
 * both lists into the index or name sets for the type chosen in TypeOfElem, sets the Visible flags
 * and calls UpdateAll. Node and element entries are text with a number after the first space, and
 * that number is parsed at each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;
using System.Windows.Xps.Packaging;
using OxyPlot.Wpf;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using System.Data;
using System.Windows.Media.Media3D;

namespace Diamond
{
    public partial class MainWindow : Window
    {


        #region AdvancedSelection

        /// <summary>
        /// Moves entries whose nodes all pass ValidateSelectionCondition: from NotAdded to Added
        /// when RbAddElems is checked, otherwise from Added to NotAdded. Entries that fail stay
        /// where they were. Types without a case here, such as property or material lists, return
        /// at the default and are left unchanged.
        /// </summary>
        private void applyAdvSelection_Click(object sender, RoutedEventArgs e)
        {
            // Every handler in this class returns at once while formActive is false, so list
            // changes made during that time have no effect.
            if (!formActive) return;

            int cpt, number;

            if (RbAddElems.IsChecked == true)
            {
                // Items are removed from NotAdded inside the loop, so the loop walks a copy;
                // enumerating NotAdded.Items while changing it would throw.
                List<string> notaddedItems = new List<string>(NotAdded.Items.Count);
                notaddedItems.AddRange(NotAdded.Items.Cast<string>());

                switch ((string)TypeOfElem.SelectedItem)
                {
                    case "Nodes":
                        {
                            foreach (string s in notaddedItems)
                            {
                                // The number comes after the first space. For "Node 12", cpt is 5,
                                // the remainder "12" is parsed, and 1 is subtracted to give index
                                // 11.
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                // For nodes, the parsed index is used directly as the position in
                                // ListNodes.
                                if (ValidateSelectionCondition(ListNodes[number]))
                                {
                                    Added.Items.Add(s);
                                    NotAdded.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Beam Elements":
                        {
                            foreach (string s in notaddedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                // A beam moves only when both of its end nodes pass the condition.
                                if (ValidateSelectionCondition(ListNodes[Beams[number].Node1]) && ValidateSelectionCondition(ListNodes[Beams[number].Node2]))
                                {
                                    Added.Items.Add(s);
                                    NotAdded.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Shell Elements":
                        {
                            foreach (string s in notaddedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                // A shell moves only when all four of its nodes pass.
                                if (ValidateSelectionCondition(ListNodes[Shells[number].Node1]) && ValidateSelectionCondition(ListNodes[Shells[number].Node2]) &&
                                    ValidateSelectionCondition(ListNodes[Shells[number].Node3]) && ValidateSelectionCondition(ListNodes[Shells[number].Node4]))
                                {
                                    Added.Items.Add(s);
                                    NotAdded.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Spring Elements":
                        {
                            foreach (string s in notaddedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Springs[number].Node1]) && ValidateSelectionCondition(Springs[number].Node2))
                                {
                                    Added.Items.Add(s);
                                    NotAdded.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Truss Elements":
                        {
                            foreach (string s in notaddedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Trusses[number].Node1]) && ValidateSelectionCondition(ListNodes[Trusses[number].Node2]))
                                {
                                    Added.Items.Add(s);
                                    NotAdded.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Solid Elements":
                        {
                            foreach (string s in notaddedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                // The first three solid nodes are always tested. Node4 to Node8
                                // hold -1 when the solid has no such node.
                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node1]) && ValidateSelectionCondition(ListNodes[Solids[number].Node2]) &&
                                    ValidateSelectionCondition(ListNodes[Solids[number].Node3]))
                                {
                                    // Nodes are tested in order until the first -1. Once a -1 is
                                    // reached, no later node is tested and the solid moves. For
                                    // example, a solid with Node5 == -1 moves when Node1 to Node4
                                    // pass.
                                    if (Solids[number].Node4 != -1)
                                    {
                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node4]))
                                        {
                                            if (Solids[number].Node5 != -1)
                                            {
                                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node5]))
                                                {
                                                    if (Solids[number].Node6 != -1)
                                                    {
                                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node6]))
                                                        {
                                                            if (Solids[number].Node7 != -1)
                                                            {
                                                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node7]))
                                                                {
                                                                    if (Solids[number].Node8 != -1)
                                                                    {
                                                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node8]))
                                                                        {
                                                                            Added.Items.Add(s);
                                                                            NotAdded.Items.Remove(s);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        Added.Items.Add(s);
                                                                        NotAdded.Items.Remove(s);
                                                                    }

                                                                }
                                                            }
                                                            else
                                                            {
                                                                Added.Items.Add(s);
                                                                NotAdded.Items.Remove(s);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Added.Items.Add(s);
                                                        NotAdded.Items.Remove(s);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Added.Items.Add(s);
                                                NotAdded.Items.Remove(s);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Added.Items.Add(s);
                                        NotAdded.Items.Remove(s);
                                    }

                                }
                            }
                            break;
                        }
                    // Returning here skips both SortLists and ApplySet, so the display is not
                    // refreshed for other types.
                    default:
                        return;
                }
            }
            else
            {
                // The removal mode runs the same node tests as the add branch, but moves passing
                // entries from Added back to NotAdded.
                List<string> addedItems = new List<string>(Added.Items.Count);
                addedItems.AddRange(Added.Items.Cast<string>());

                switch ((string)TypeOfElem.SelectedItem)
                {
                    case "Nodes":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[number]))
                                {
                                    NotAdded.Items.Add(s);
                                    Added.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Beam Elements":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Beams[number].Node1]) && ValidateSelectionCondition(ListNodes[Beams[number].Node2]))
                                {
                                    NotAdded.Items.Add(s);
                                    Added.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Shell Elements":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Shells[number].Node1]) && ValidateSelectionCondition(ListNodes[Shells[number].Node2]) &&
                                    ValidateSelectionCondition(ListNodes[Shells[number].Node3]) && ValidateSelectionCondition(ListNodes[Shells[number].Node4]))
                                {
                                    NotAdded.Items.Add(s);
                                    Added.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Spring Elements":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Springs[number].Node1]) && ValidateSelectionCondition(Springs[number].Node2))
                                {
                                    NotAdded.Items.Add(s);
                                    Added.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Truss Elements":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                if (ValidateSelectionCondition(ListNodes[Trusses[number].Node1]) && ValidateSelectionCondition(ListNodes[Trusses[number].Node2]))
                                {
                                    NotAdded.Items.Add(s);
                                    Added.Items.Remove(s);
                                }
                            }
                            break;
                        }

                    case "Solid Elements":
                        {
                            foreach (string s in addedItems)
                            {
                                cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                                number = int.Parse(s.Remove(0, cpt)) - 1;
                                // The -1 handling for the solid nodes that may be absent is the
                                // same as in the add branch.
                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node1]) && ValidateSelectionCondition(ListNodes[Solids[number].Node2]) &&
                                    ValidateSelectionCondition(ListNodes[Solids[number].Node3]))
                                {
                                    if (Solids[number].Node4 != -1)
                                    {
                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node4]))
                                        {
                                            if (Solids[number].Node5 != -1)
                                            {
                                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node5]))
                                                {
                                                    if (Solids[number].Node6 != -1)
                                                    {
                                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node6]))
                                                        {
                                                            if (Solids[number].Node7 != -1)
                                                            {
                                                                if (ValidateSelectionCondition(ListNodes[Solids[number].Node7]))
                                                                {
                                                                    if (Solids[number].Node8 != -1)
                                                                    {
                                                                        if (ValidateSelectionCondition(ListNodes[Solids[number].Node8]))
                                                                        {
                                                                            NotAdded.Items.Add(s);
                                                                            Added.Items.Remove(s);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        NotAdded.Items.Add(s);
                                                                        Added.Items.Remove(s);
                                                                    }

                                                                }
                                                            }
                                                            else
                                                            {
                                                                NotAdded.Items.Add(s);
                                                                Added.Items.Remove(s);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        NotAdded.Items.Add(s);
                                                        Added.Items.Remove(s);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                NotAdded.Items.Add(s);
                                                Added.Items.Remove(s);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        NotAdded.Items.Add(s);
                                        Added.Items.Remove(s);
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        return;
                }
            }

            // SortLists puts both lists in order and updates the counters first. ApplySet then
            // turns their final contents into visibility flags.
            SortLists();

            ApplySet();
        }

        /// <summary>
        /// Sorts both list boxes and writes their item counts to StatAdded and StatRemoved. Callers
        /// use it after moving entries, because the moves append at the end.
        /// </summary>
        private void SortLists()
        {
            if (!formActive) return;

            // Both lists are copied, because their items are cleared and added again below.
            List<string> addedItems = new List<string>(Added.Items.Count);
            addedItems.AddRange(Added.Items.Cast<string>());

            List<string> notaddedItems = new List<string>(NotAdded.Items.Count);
            notaddedItems.AddRange(NotAdded.Items.Cast<string>());

            // Property and material entries are names, so they get a plain string sort.
            if (((string)TypeOfElem.SelectedItem).Contains("Properties") || ((string)TypeOfElem.SelectedItem).Contains("Materials"))
            {
                notaddedItems.Sort();
            }
            else
            {
                // Node and element entries are sorted by the number after the first space, not as
                // text. "Node 9" then comes before "Node 10". The prefix length is taken from s1
                // and applied to s2 as well, so all entries in one list must share the same
                // prefix.
                notaddedItems.Sort((s1, s2) =>
                {
                    var cpt = s1.IndexOf(" ", StringComparison.Ordinal) + 1;
                    return int.Parse(s1.Remove(0, cpt)).CompareTo(int.Parse(s2.Remove(0, cpt)));
                });
            }

            if (((string)TypeOfElem.SelectedItem).Contains("Properties") || ((string)TypeOfElem.SelectedItem).Contains("Materials"))
            {
                addedItems.Sort();
            }
            else
            {
                addedItems.Sort((s1, s2) =>
                {
                    var cpt = s1.IndexOf(" ", StringComparison.Ordinal) + 1;
                    return int.Parse(s1.Remove(0, cpt)).CompareTo(int.Parse(s2.Remove(0, cpt)));
                });
            }

            // Both boxes are cleared and refilled from the sorted copies, because ItemCollection
            // is sorted here only by rebuilding it.
            Added.Items.Clear();
            NotAdded.Items.Clear();

            foreach (string s in addedItems)
                Added.Items.Add(s);
            foreach (string s in notaddedItems)
                NotAdded.Items.Add(s);

            // The counts are read after the refill, so they match the final lists.
            StatAdded.Text = "Nb Items = " + Added.Items.Count;
            StatRemoved.Text = "Nb Items = " + NotAdded.Items.Count;
        }


        #endregion

        #region AddRemoveElems


        /// <summary>
        /// Moves the entries selected in NotAdded into Added, then sorts the lists and applies
        /// visibility. Nothing happens when no entry is selected.
        /// </summary>
        private void addElem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;

            // The selection is copied first, because removing items from NotAdded changes its
            // SelectedItems.
            List<string> list1 = NotAdded.SelectedItems.Cast<string>().ToList();
            if (list1.Count > 0)
            {
                // The backward order has no effect on the result, because SortLists reorders Added
                // afterwards.
                for (int i = list1.Count - 1; i >= 0; i--)
                {
                    Added.Items.Add(list1[i]);
                    NotAdded.Items.Remove(list1[i]);
                }

                SortLists();

                ApplySet();
            }
        }

        /// <summary>
        /// Works the same way as addElem_Click, but moves the selected entries from Added to
        /// NotAdded.
        /// </summary>
        private void removeElem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;

            List<string> list1 = Added.SelectedItems.Cast<string>().ToList();
            if (list1.Count > 0)
            {
                for (int i = list1.Count - 1; i >= 0; i--)
                {
                    NotAdded.Items.Add(list1[i]);
                    Added.Items.Remove(list1[i]);
                }

                SortLists();

                ApplySet();
            }
        }

        /// <summary>
        /// Rebuilds the Added/NotAdded sets for the current TypeOfElem from the list boxes, sets
        /// the matching Visible flags, then calls UpdateAll. Node and element types hide and show
        /// by number. Property and material types hide each element whose section or material name
        /// is in NotAdded.
        /// </summary>
        private void ApplySet()
        {
            if (!formActive) return;

            // Each backup field is set only while it is still null, so the first ApplySet call
            // fixes which value is recorded and later calls leave it alone.
            if (NodesBackup == null)
                NodesBackup = ListNodes;
            if (BeamsBackup == null)
                BeamsBackup = Beams;
            if (ShellsBackup == null)
                ShellsBackup = Shells;
            if (SpringsBackup == null)
                SpringsBackup = Springs;
            if (TrussesBackup == null)
                TrussesBackup = Trusses;
            if (SolidsBackup == null)
                SolidsBackup = Solids;

            int cpt;

            // These queries are lazy and read the list boxes when the loops below run. Nothing
            // changes the boxes in between.
            IEnumerable<string> l1 = Added.Items.Cast<string>();
            IEnumerable<string> l2 = NotAdded.Items.Cast<string>();


            switch ((string)TypeOfElem.SelectedItem)
            {
                // Each set is cleared and filled again from the lists, so it reflects only the
                // current split.
                case "Nodes":
                    NodesAdded.Clear();
                    NodesNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        // Node entries map to index number minus 1, the same rule that
                        // applyAdvSelection_Click uses.
                        NodesAdded.Add(int.Parse(s.Remove(0, cpt))-1);
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        NodesNotAdded.Add(int.Parse(s.Remove(0, cpt)) - 1);
                    }

                    // The Added indices are marked first and the NotAdded indices second, so an
                    // index present in both ends up hidden. Nodes in neither list keep their
                    // previous flag.
                    foreach (int i in NodesAdded)
                        NodesVisible[i] = true;

                    foreach (int i in NodesNotAdded)
                        NodesVisible[i] = false;

                    break;

                case "Beam Elements":
                    BeamsAdded.Clear();
                    BeamsNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        // getElemFromEtiquette turns the entry's label number into a position in
                        // Beams. The resulting positions, not the label numbers, are stored in the
                        // sets.
                        BeamsAdded.Add(getElemFromEtiquette(Beams, int.Parse(s.Remove(0, cpt))));
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        BeamsNotAdded.Add(getElemFromEtiquette(Beams, int.Parse(s.Remove(0, cpt))));
                    }

                    foreach (int i in BeamsAdded)
                        Beams[i].Visible = true;

                    foreach (int i in BeamsNotAdded)
                        Beams[i].Visible = false;

                    break;

                case "Shell Elements":
                    ShellsAdded.Clear();
                    ShellsNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        ShellsAdded.Add(getElemFromEtiquette(Shells, int.Parse(s.Remove(0, cpt))));
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        ShellsNotAdded.Add(getElemFromEtiquette(Shells, int.Parse(s.Remove(0, cpt))));
                    }

                    foreach (int i in ShellsAdded)
                        Shells[i].Visible = true;

                    foreach (int i in ShellsNotAdded)
                        Shells[i].Visible = false;

                    break;

                case "Spring Elements":
                    SpringsAdded.Clear();
                    SpringsNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        SpringsAdded.Add(getElemFromEtiquette(Springs, int.Parse(s.Remove(0, cpt))));
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        SpringsNotAdded.Add(getElemFromEtiquette(Springs, int.Parse(s.Remove(0, cpt))));
                    }

                    foreach (int i in SpringsAdded)
                        Springs[i].Visible = true;

                    foreach (int i in SpringsNotAdded)
                        Springs[i].Visible = false;

                    break;

                case "Truss Elements":
                    TrussesAdded.Clear();
                    TrussesNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        TrussesAdded.Add(getElemFromEtiquette(Trusses, int.Parse(s.Remove(0, cpt))));
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        TrussesNotAdded.Add(getElemFromEtiquette(Trusses, int.Parse(s.Remove(0, cpt))));
                    }

                    foreach (int i in TrussesAdded)
                        Trusses[i].Visible = true;

                    foreach (int i in TrussesNotAdded)
                        Trusses[i].Visible = false;

                    break;

                case "Solid Elements":
                    SolidsAdded.Clear();
                    SolidsNotAdded.Clear();

                    foreach (string s in l1)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        SolidsAdded.Add(getElemFromEtiquette(Solids, int.Parse(s.Remove(0, cpt))));
                    }
                    foreach (string s in l2)
                    {
                        cpt = s.IndexOf(" ", StringComparison.Ordinal) + 1;
                        SolidsNotAdded.Add(getElemFromEtiquette(Solids, int.Parse(s.Remove(0, cpt))));
                    }

                    foreach (int i in SolidsAdded)
                        Solids[i].Visible = true;

                    foreach (int i in SolidsNotAdded)
                        Solids[i].Visible = false;

                    break;

                // Every beam is first made visible, then hidden if its section name matches any
                // name left in NotAdded. For example, with NotAdded holding only "S2", just the
                // beams whose Section name is "S2" are hidden.
                case "Beam Geometric Properties":
                    BeamGeoPropAdded.Clear();
                    BeamGeoPropNotAdded.Clear();

                    foreach (string s in l1)
                        BeamGeoPropAdded.Add(s);
                    foreach (string s in l2)
                        BeamGeoPropNotAdded.Add(s);

                    for (int i = 0; i < NbBeams; i++)
                    {
                        Beams[i].Visible = true;
                        foreach (string s in BeamGeoPropNotAdded)
                        {
                            // Using &= means a single match is enough to hide the beam, and later
                            // names that do not match cannot make it visible again.
                            Beams[i].Visible &= BeamSectionTypeNames[Beams[i].Section] != s;
                        }
                    }

                    break;

                case "Truss Geometric Properties":
                    TrussGeoPropAdded.Clear();
                    TrussGeoPropNotAdded.Clear();

                    foreach (string s in l1)
                        TrussGeoPropAdded.Add(s);
                    foreach (string s in l2)
                        TrussGeoPropNotAdded.Add(s);

                    for (int i = 0; i < NbTrusses; i++)
                    {
                        Trusses[i].Visible = true;
                        foreach (string s in TrussGeoPropNotAdded)
                        {
                            Trusses[i].Visible &= TrussSectionTypeNames[Trusses[i].Section] != s;
                        }
                    }

                    break;

                case "Shell Geometric Properties":
                    ShellGeoPropAdded.Clear();
                    ShellGeoPropNotAdded.Clear();

                    foreach (string s in l1)
                        ShellGeoPropAdded.Add(s);
                    foreach (string s in l2)
                        ShellGeoPropNotAdded.Add(s);

                    for (int i = 0; i < NbShells; i++)
                    {
                        Shells[i].Visible = true;
                        foreach (string s in ShellGeoPropNotAdded)
                        {
                            Shells[i].Visible &= ShellSectionTypeNames[Shells[i].Section] != s;
                        }
                    }

                    break;

                // Solid geometric properties use the materials branch, so both choices fill
                // MaterialsAdded/MaterialsNotAdded and filter solids by material name.
                case "Solid Geometric Properties":
                case "Materials":
                    MaterialsAdded.Clear();
                    MaterialsNotAdded.Clear();

                    foreach (string s in l1)
                        MaterialsAdded.Add(s);
                    foreach (string s in l2)
                        MaterialsNotAdded.Add(s);

                    for (int i = 0; i < NbSolids; i++)
                    {
                        Solids[i].Visible = true;
                        foreach (string s in MaterialsNotAdded)
                        {
                            // A solid is hidden when the name Materials gives for its Material
                            // index is in NotAdded.
                            Solids[i].Visible &= Materials[Solids[i].Material] != s;
                        }
                    }

                    break;

                // Unknown types return before UpdateAll, so nothing is redrawn.
                default:
                    return;
            }

            // UpdateAll runs only after the flags for the chosen type have been set.
            UpdateAll();
        }



        #endregion

        #region Add/Remove All

        /// <summary>
        /// Moves every NotAdded entry into Added, then sorts and applies. When NotAdded is empty,
        /// nothing is refreshed.
        /// </summary>
        private void addAllElem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;

            // The list is copied so entries can be removed from NotAdded.Items while this copy is
            // walked.
            List<string> list1 = new List<string>(NotAdded.Items.Count);
            list1.AddRange(NotAdded.Items.Cast<string>());

            if (list1.Count > 0)
            {
                for (int i = list1.Count - 1; i >= 0; i--)
                {
                    Added.Items.Add(list1[i]);
                    NotAdded.Items.Remove(list1[i]);
                }

                SortLists();

                ApplySet();
            }
        }

        /// <summary>
        /// Moves every Added entry into NotAdded, then sorts and applies. When Added is empty,
        /// nothing is refreshed.
        /// </summary>
        private void removeAllElem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;

            List<string> list1 = new List<string>(Added.Items.Count);
            list1.AddRange(Added.Items.Cast<string>());

            if (list1.Count > 0)
            {
                for (int i = list1.Count - 1; i >= 0; i--)
                {
                    NotAdded.Items.Add(list1[i]);
                    Added.Items.Remove(list1[i]);
                }

                SortLists();

                ApplySet();
            }
        }

        /// <summary>
        /// Swaps the contents of the two lists. Unlike the add-all and remove-all handlers, it
        /// sorts and applies even when both lists are empty.
        /// </summary>
        private void switchElems_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;

            // Both lists are copied before anything moves. Each entry therefore moves exactly
            // once, and entries just moved into Added are not sent back.
            List<string> list2 = new List<string>(NotAdded.Items.Count);
            list2.AddRange(NotAdded.Items.Cast<string>());

            List<string> list1 = new List<string>(Added.Items.Count);
            list1.AddRange(Added.Items.Cast<string>());

            if (list2.Count > 0)
            {
                for (int i = list2.Count - 1; i >= 0; i--)
                {
                    Added.Items.Add(list2[i]);
                    NotAdded.Items.Remove(list2[i]);
                }
            }
            // list1 holds only the entries that were in Added before the swap, so this step
            // returns those alone to NotAdded.
            if (list1.Count > 0)
            {
                for (int i = list1.Count - 1; i >= 0; i--)
                {
                    NotAdded.Items.Add(list1[i]);
                    Added.Items.Remove(list1[i]);
                }
            }

            SortLists();

            ApplySet();
        }

        #endregion
    }
}
