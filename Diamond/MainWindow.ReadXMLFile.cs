/*
 * Loads a structural model, and optionally its time-step results, from an XML file into the shared
 * fields of the MainWindow partial class. ReadXMLFile walks the children of the root with one
 * forward-only XmlReader and switches on each element name. Large blocks are read through subtree
 * readers, and closing one leaves the main reader on that block's end tag. Count elements such as
 * NNODE, NDIM, TYPE or NBM must come before the blocks they size. A block that breaks partway
 * mostly shrinks its count to the items already read. Exceptions that escape the block handlers
 * end in a message box and application shutdown.
 */
using HelixToolkit.Wpf;
using OxyPlot;
using OxyPlot.Wpf;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using System.Windows.Media.Media3D;
using System.Drawing;
using SelectionMode = System.Windows.Controls.SelectionMode;
using System.Drawing.Printing;
using System.Text;
using System.Xml;
using Diamond.Library;
using Diamond.Common;
using Diamond.Common.Parser;
using OxyPlot.Legends;
using SysWinPoint = System.Windows.Point;

namespace Diamond
{
    // ===============================================
    // MainWindow to read files
    // ===============================================
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills the model fields from fileName and returns nothing, so callers read the populated
        /// fields afterwards. waitingReadFile may be null; every progress call is null-conditional,
        /// so nothing is shown in that case. When readResults is false, reading stops at the first
        /// STEP or WARPINGS element, so only the model part is loaded. Lists such as Materials,
        /// Cddls, Fixations, Sames, Functions, StepsTemp and StepsDisp are only appended to here,
        /// never cleared, so the caller owns their state on entry.
        /// </summary>
        private void ReadXMLFile(string fileName, WaitManager waitingReadFile, Boolean readResults)
        {
            // Everything below runs inside this try. An exception that no section handler catches
            // reaches the catch at the end, which shows the message and shuts the application
            // down.
            try
            {
                // The base text is kept so that each section can append its own name, such as " :
                // Nodes", while the file name stays visible.
                var message = "Reading file " + Path.GetFileName(fileName);
                // Shown once before the file is opened, so the user sees progress even if opening
                // or registering the encoding takes time.
                waitingReadFile?.ShowMessage(message);

                // c is shared scratch: it holds the last count just read and then serves as the
                // loop index of each section. When a section fails, its count is set to the value
                // c had at that moment, which equals the number of items completely read.
                var c = 0;
                // i takes the value of a top-level PtSect element and e the value of ElemSect.
                // Both stay -1 until such elements appear, and each is copied into every
                // temperature step record read after that point.
                var i = -1;
                var e = -1;

                // Declared before creation so that the later null-conditional Close works even
                // though creation happens a few lines further down.
                XmlReader myXmlReader = null;
                // Comments, processing instructions and whitespace are dropped so that
                // IsStartElement and the ReadElementContentAs calls see element nodes straight
                // away, which the sibling-by-sibling value reads rely on. With character checking
                // off, characters outside the XML character range are passed through instead of
                // raising an XmlException.
                var inputXmlSettings = new XmlReaderSettings()
                {
                    IgnoreComments = true,
                    IgnoreProcessingInstructions = true,
                    IgnoreWhitespace = true,
                    CheckCharacters = false,   // Vérification des caractères
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null          // Empêche la résolution d'entités externes (sécurité)
                };
                // Code-page encodings such as Windows-1252 are not built into .NET Core and later
                // runtimes. Registering the provider makes the GetEncoding call below succeed
                // there.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                var encoding = Encoding.GetEncoding("Windows-1252");
                // The true argument turns on byte-order-mark detection, so a UTF-8 or UTF-16 BOM
                // overrides Windows-1252. A file without a BOM is decoded as Windows-1252. Because
                // the XmlReader is given a TextReader, decoding is fixed here, and an encoding
                // named in the XML declaration does not change it.
                var streamReader = new StreamReader(fileName, encoding, true);
                // One reader drives the whole parse. Every section either consumes its element
                // with ReadElementContentAs calls or hands it to a subtree reader, so this reader
                // only ever moves forward.
                myXmlReader = XmlReader.Create(streamReader, inputXmlSettings);

                // IsStartElement first moves past the declaration and other non-content nodes. If
                // the first content node is not an element, the thrown XmlException goes to the
                // outer handler and the application closes.
                if (!myXmlReader.IsStartElement())
                    throw new XmlException("Invalid XML Structure");

                // Consumes the root start tag without checking its name, so the loop below sees
                // the root's children as top-level entries.
                myXmlReader.ReadStartElement();
                // Set only by STEP or WARPINGS when results are not wanted. The loop also ends at
                // EOF or through the breaks in the non-element branch.
                var stopReading = false;
                while (!myXmlReader.EOF && !stopReading)
                {
                    // Refreshed on every pass, including passes that only step over end tags, so
                    // the wait display keeps getting updates during long files.
                    waitingReadFile?.ShowMessage(message);

                    // IsStartElement calls MoveToContent. After a subtree reader is closed, the
                    // main reader sits on an end tag, so this returns false and the else branch
                    // advances with Read.
                    if (myXmlReader.IsStartElement())
                    {
                        // Element names are matched case-sensitively. A name not listed here is
                        // skipped whole with Skip in the default case, descendants included.
                        switch (myXmlReader.Name)
                        {
                            case "NNODE":
                                // The node count must come before NODES, because NODES appends to
                                // the list and dictionary created here and loops NbNodes times. A
                                // count below 1 throws InvalidOperationException, which is not
                                // caught inside the loop, so it reaches the outer handler and the
                                // application closes.
                                NbNodes = c = myXmlReader.ReadElementContentAsInt();
                                if (NbNodes < 1)
                                    throw new InvalidOperationException("Number of Nodes must be greater than or equal to 1");
                                ListNodes = new List<Point3D>(NbNodes);
                                LabelsActivatedInNodes = new Dictionary<int, bool>();
                                break;
                            case "NDIM":
                                // c and NDim hold the same value, so the test accepts only 2 or 3.
                                // For example, NDIM 1 gives c = 1, which is not 2, and NDim = 1,
                                // which is not 3, so the exception is thrown and reaches the outer
                                // handler. NDim chooses the 2D or 3D layout for nodes, beams,
                                // springs, solids, loads and results.
                                NDim = c = myXmlReader.ReadElementContentAsInt();
                                if (c != 2 && NDim != 3)
                                    throw new InvalidOperationException("Number of Dimension must be equal to 2 or 3");
                                break;
                            case "SAFIRVERSION":
                                // The version text is trimmed and then compared with "2024"
                                // ordinally, ignoring case. compaVersion is negative when the text
                                // sorts before it, zero when equal and positive after. Being an
                                // ordinal string comparison, "2023.4" gives a negative value,
                                // "2024" gives 0, "2025" gives a positive value, and "10" gives a
                                // negative value because '1' sorts before '2'. VELOCITY and
                                // ACCELERATION only set HasDefVectors when this is at least 0.
                                flagVersion = myXmlReader.ReadElementContentAsString().Trim();
                                compaVersion = String.Compare(flagVersion, "2024", StringComparison.OrdinalIgnoreCase);
                                break;
                            case "NDOFMAX":
                                // Values below 1 become 1. NDofMax is used later only as the
                                // initial capacity of each reaction list.
                                NDofMax = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                    NDofMax = 1;
                                break;
                            case "NS":
                                // Only the exact trimmed text MULTIPLE selects Multiple. Any other
                                // text, including an empty element, selects Single.
                                NumberSections = myXmlReader.ReadElementContentAsString().Trim() == "MULTIPLE" ? NumberSections.Multiple
                                                                                                               : NumberSections.Single;
                                break;
                            case "TYPE":
                                // The trimmed text must match one of the listed codes exactly,
                                // including case. Any other value throws InvalidOperationException
                                // to the outer handler. The scenario picks the 2D node layout and
                                // the whole STEP parsing path. Because the three mechanical codes
                                // overwrite debugType with "NO", a DEBUG element placed before
                                // TYPE is lost for them and only a DEBUG element after TYPE takes
                                // effect.
                                switch (myXmlReader.ReadElementContentAsString().Trim())
                                {
                                    case "STATIC":
                                    case "STATICCOLD":
                                    case "DYNAMIC":
                                        TypeScenario = Scenario.Mechanical;
                                        debugType = "NO";
                                        break;
                                    case "TORSION":
                                        TypeScenario = Scenario.Torsion;
                                        break;
                                    case "TEMPERAT":
                                    case "RESTARTT":
                                        TypeScenario = Scenario.Temperature;
                                        break;
                                    case "TEMPERATUR":
                                        TypeScenario = Scenario.OldTemperat;
                                        break;
                                    default:
                                        throw new InvalidOperationException("The Type Of Calculation must be in the set {'STATIC', 'STATICCOLD', 'DYNAMIC', 'TORSION', 'TEMPERAT', 'TEMPERATUR', 'RESTARTT'}");
                                }
                                break;
                            case "DEBUG":
                                // Trimmed and stored as written. A later mechanical TYPE element
                                // will replace it with "NO".
                                debugType = myXmlReader.ReadElementContentAsString().Trim();
                                break;
                            case "NM":
                                // Values below 1 become 1. NbMaterials bounds the MATERIALS loop
                                // and the material check on solids.
                                NbMaterials = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                    NbMaterials = 1;
                                break;

                            case "NSOLS":
                                // With a count below 1 the count becomes 0 and Solids is left as
                                // it was, so FRONTIERS and VOIDS, which index Solids, need a
                                // positive count read earlier. Otherwise a fresh array sized to
                                // the count is created.
                                NbSolids = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbSolids = 0;
                                    break;
                                }
                                Solids = new Solid[NbSolids];
                                break;
                            case "NSH":
                                // With a count below 1 the count becomes 0 and neither the array
                                // nor the label dictionary is replaced. A positive count creates
                                // both, and SHELLS then fills them by index.
                                NbShells = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbShells = 0;
                                    break;
                                }
                                Shells = new Shell[NbShells];
                                LabelsActivatedInShells = new Dictionary<int, bool>();
                                break;
                            case "NSHS":
                                // Clamped to 1 when below 1 or when larger than NbShells as known
                                // at this moment, so NSH must precede NSHS for a valid value to
                                // survive. For example, with NSH 10 an NSHS of 3 is kept, while an
                                // NSHS of 12 becomes 1. The value bounds the SHS name list, the
                                // shell section check and NRSHELLTHICK.
                                NbShellSectionType = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1 || NbShellSectionType > NbShells)
                                {
                                    NbShellSectionType = 1;
                                }
                                break;
                            case "NBM":
                                // With a count below 1 the count becomes 0 and no array is
                                // created. A positive count creates the beam array and the label
                                // dictionary that BEAMS fills, and RELAX, MNV and EA_EI later
                                // index into them.
                                NbBeams = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbBeams = 0;
                                    break;
                                }
                                Beams = new Beam[NbBeams];
                                LabelsActivatedInBeams = new Dictionary<int, bool>();
                                break;
                            case "NBMS":
                                // Same clamping as the shell section count, checked against
                                // NbBeams. With NBM 20, an NBMS of 25 becomes 1, so NBM must
                                // appear first.
                                NbBeamSectionType = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1 || NbBeamSectionType > NbBeams)
                                {
                                    NbBeamSectionType = 1;
                                }
                                break;
                            case "NGBM":
                                // Only 2 or 3 are kept, by the same c and field pairing as NDIM.
                                // Any other value, such as 4 or 0, becomes 2. The value is the
                                // second dimension of the per-step MNV and EA_EI arrays, so each
                                // beam is expected to report this many points.
                                NIntegrationPoints = c = myXmlReader.ReadElementContentAsInt();
                                if (c != 2 && NIntegrationPoints != 3)
                                {
                                    NIntegrationPoints = 2;
                                }
                                break;
                            case "NGSHELLTHICK":
                                // Selects how shell through-thickness results are averaged in
                                // DSHELL. A value above 10 shows a message box and then throws,
                                // and since this is outside any section try, the application
                                // closes. A value of 0 selects the layer-thickness path fed by
                                // NRSHELLTHICK. Any other value selects the Gauss-weight path.
                                NIntegrationPointsShellThickness = myXmlReader.ReadElementContentAsInt();
                                if (NIntegrationPointsShellThickness > 10)
                                {
                                    System.Windows.MessageBox.Show("Bad number of Integration Points in Shell Thickness!");
                                    throw new XmlException();
                                }
                                if (NIntegrationPointsShellThickness == 0)
                                {
                                    HaveIntegrationShellGauss = false;
                                }
                                else
                                {
                                    HaveIntegrationShellGauss = true;
                                    // The capacity equals the point count, and a negative count
                                    // makes this constructor throw ArgumentOutOfRangeException,
                                    // which reaches the outer handler. Each set below is
                                    // symmetric: the later entries copy the earlier ones in
                                    // reverse order, and every set sums to 1. For 3 points this is
                                    // 2 × 0.2777… + 0.4444… = 1.
                                    GaussWeights = new List<double>(NIntegrationPointsShellThickness);
                                    // DSHELL reads GaussWeights[j] for j from 0 up to
                                    // NIntegrationPointsShellThickness, so the list length must
                                    // match the count read here. Every value from 1 to 10 has a
                                    // case.
                                    switch (NIntegrationPointsShellThickness)
                                    {
                                        case 1:
                                            GaussWeights.Add(1.0);
                                            break;
                                        case 2:
                                            GaussWeights.Add(0.5);
                                            GaussWeights.Add(0.5);
                                            break;
                                        case 3:
                                            GaussWeights.Add(0.2777777777777778);
                                            GaussWeights.Add(0.4444444444444444);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 4:
                                            // The pair is 0.25 ± 1/(12·√1.2) ≈ 0.25 ± 0.0761,
                                            // giving about 0.1739 and 0.3261. The outer points
                                            // take the smaller weight, and the four entries sum to
                                            // 1.
                                            GaussWeights.Add(0.25 - 1.0 / (12.0 * Math.Sqrt(1.2)));
                                            GaussWeights.Add(0.25 + 1.0 / (12.0 * Math.Sqrt(1.2)));
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 5:
                                            // 13/(360·√0.3571…) ≈ 0.0604, so the outer pair is
                                            // about 0.1185 and the inner pair about 0.2393, with
                                            // 0.2844 in the middle. Twice 0.1185 plus twice 0.2393
                                            // plus 0.2844 is about 1.
                                            GaussWeights.Add(0.17888888888888888 - 13.0 / (360.0 * Math.Sqrt(0.35714285714285715)));
                                            GaussWeights.Add(0.17888888888888888 + 13.0 / (360.0 * Math.Sqrt(0.35714285714285715)));
                                            GaussWeights.Add(0.28444444444444444);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 6:
                                            // From 6 points on, the weights are literals. The
                                            // first half of each set sums to 0.5; here 0.0857 +
                                            // 0.1804 + 0.2340 ≈ 0.5. The mirrored second half
                                            // brings the total to 1.
                                            GaussWeights.Add(0.085662246189585);
                                            GaussWeights.Add(0.1803807865240695);
                                            GaussWeights.Add(0.2339569672863455);
                                            GaussWeights.Add(GaussWeights[2]);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 7:
                                            GaussWeights.Add(0.064742483084435);
                                            GaussWeights.Add(0.1398526957446385);
                                            GaussWeights.Add(0.1909150252525595);
                                            GaussWeights.Add(0.2089795918367345);
                                            GaussWeights.Add(GaussWeights[2]);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 8:
                                            GaussWeights.Add(0.0506142681451880);
                                            GaussWeights.Add(0.1111905172267370);
                                            GaussWeights.Add(0.1568533229389435);
                                            GaussWeights.Add(0.1813418916891810);
                                            GaussWeights.Add(GaussWeights[3]);
                                            GaussWeights.Add(GaussWeights[2]);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 9:
                                            GaussWeights.Add(0.040637194180787);
                                            GaussWeights.Add(0.0903240803474285);
                                            GaussWeights.Add(0.1303053482014675);
                                            GaussWeights.Add(0.1561435385200015);
                                            GaussWeights.Add(0.16511967750063);
                                            GaussWeights.Add(GaussWeights[3]);
                                            GaussWeights.Add(GaussWeights[2]);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                        case 10:
                                            GaussWeights.Add(0.033335672154344);
                                            GaussWeights.Add(0.0747256745752905);
                                            GaussWeights.Add(0.109543181257991);
                                            GaussWeights.Add(0.134633359654998);
                                            GaussWeights.Add(0.1477621123573765);
                                            GaussWeights.Add(GaussWeights[4]);
                                            GaussWeights.Add(GaussWeights[3]);
                                            GaussWeights.Add(GaussWeights[2]);
                                            GaussWeights.Add(GaussWeights[1]);
                                            GaussWeights.Add(GaussWeights[0]);
                                            break;
                                    }
                                }
                                break;
                            case "NHYDROST":
                                // Negative values are stored as 0. No array is sized here:
                                // NHyLoads is only the number of NHY groups that HYDROPRESSURES
                                // reads in each step.
                                NHyLoads = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NHyLoads = 0;
                                    break;
                                }
                                break;
                            case "NTR":
                                // Same rule as the other element counts: below 1 gives 0 and
                                // leaves Trusses unchanged, otherwise the array and the label
                                // dictionary are created for TRUSSES to fill.
                                NbTrusses = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbTrusses = 0;
                                    break;
                                }
                                Trusses = new Truss[NbTrusses];
                                LabelsActivatedInTrusses = new Dictionary<int, bool>();
                                break;
                            case "NTRS":
                                // Clamped to 1 when below 1 or above NbTrusses as known at this
                                // point, so NTR must come first.
                                NbTrussSectionType = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1 || NbTrussSectionType > NbTrusses)
                                {
                                    NbTrussSectionType = 1;
                                }
                                break;
                            case "NSP":
                                // Below 1 gives 0. Otherwise SPRINGS fills the new array, and the
                                // N_SPRINGS results size their arrays from this count.
                                NbSprings = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbSprings = 0;
                                    break;
                                }
                                Springs = new Spring[NbSprings];
                                LabelsActivatedInSprings = new Dictionary<int, bool>();
                                break;
                            case "NUMBER_OF_VOIDS":
                            // Both element names set the same count. NbVoids sizes the per-step
                            // tVoids array and bounds the TVOIDS loop.
                            case "NV":
                                NbVoids = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                {
                                    NbVoids = 0;
                                    break;
                                }
                                break;
                            case "SHEAR_CENTRE":
                                // The first two tokens become X and Y. NumberStyles.Any with the
                                // invariant culture means '.' is the decimal separator whatever
                                // the system locale. Fewer than two tokens raises
                                // IndexOutOfRangeException, which reaches the outer handler.
                                string[] sc = Helper.SplitArg(myXmlReader.ReadElementContentAsString());
                                ShearCentre.X = double.Parse(sc[0], System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture);
                                ShearCentre.Y = double.Parse(sc[1], System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "NODELINE":
                                // Parsed the same way as SHEAR_CENTRE: two tokens, invariant
                                // culture, and any failure goes to the outer handler.
                                string[] nl = Helper.SplitArg(myXmlReader.ReadElementContentAsString());
                                Nodeline.X = double.Parse(nl[0], System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture);
                                Nodeline.Y = double.Parse(nl[1], System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "NODES":
                                waitingReadFile?.ShowMessage(message + " : Nodes");
                                // The subtree reader confines node reading to the NODES element.
                                // Closing it afterwards moves the main reader to the NODES end
                                // tag, whatever was left unread.
                                var subreaderNodes = myXmlReader.ReadSubtree();

                                try
                                {
                                    // Reset to opposite extremes so that the first node read
                                    // replaces each value. Only the 2D non-mechanical branch
                                    // updates them; after the other branches they keep these
                                    // sentinels.
                                    BBYmin = 1e20;
                                    BBYmax = -1e20;
                                    BBZmin = 1e20;
                                    BBZmax = -1e20;
                                    // If NDIM was never read, NDim keeps whatever it held, and any
                                    // value other than 2 takes the 3D branch below.
                                    if (NDim == 2)
                                    {
                                        if (TypeScenario == Scenario.Mechanical)
                                        {
                                            // For each node, ReadToFollowing finds the next P1
                                            // element. The first ReadElementContentAsDouble reads
                                            // P1 and leaves the reader on the next sibling, so the
                                            // second call reads the element right after P1. The
                                            // mechanical 2D layout is x and y in the plane with z
                                            // set to 0. The label dictionary gets one false entry
                                            // per node, keyed by the 0-based node index.
                                            for (c = 0; c < NbNodes; c++)
                                            {
                                                if (!subreaderNodes.ReadToFollowing("P1"))
                                                    throw new XmlException();

                                                var x = subreaderNodes.ReadElementContentAsDouble();
                                                var y = subreaderNodes.ReadElementContentAsDouble();

                                                ListNodes.Add(new Point3D(x, y, 0));
                                                LabelsActivatedInNodes.Add(c, false);
                                            }
                                        }
                                        else
                                        {
                                            // For 2D thermal and torsion scenarios the two values
                                            // are y and z, and x is fixed at 0. The running
                                            // bounding box is kept here; for nodes with y values
                                            // of -0.1 and 0.2, BBYmin ends at -0.1 and BBYmax at
                                            // 0.2.
                                            for (c = 0; c < NbNodes; c++)
                                            {
                                                if (!subreaderNodes.ReadToFollowing("P1"))
                                                    throw new XmlException();

                                                var y = subreaderNodes.ReadElementContentAsDouble();
                                                var z = subreaderNodes.ReadElementContentAsDouble();

                                                if (y > BBYmax)
                                                    BBYmax = y;
                                                if (y < BBYmin)
                                                    BBYmin = y;
                                                if (z > BBZmax)
                                                    BBZmax = z;
                                                if (z < BBZmin)
                                                    BBZmin = z;

                                                ListNodes.Add(new Point3D(0, y, z));
                                                LabelsActivatedInNodes.Add(c, false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In 3D each node is three consecutive values, P1 and the
                                        // two siblings after it, stored directly as x, y and z.
                                        for (c = 0; c < NbNodes; c++)
                                        {
                                            if (!subreaderNodes.ReadToFollowing("P1"))
                                                throw new XmlException();

                                            var x = subreaderNodes.ReadElementContentAsDouble();
                                            var y = subreaderNodes.ReadElementContentAsDouble();
                                            var z = subreaderNodes.ReadElementContentAsDouble();

                                            ListNodes.Add(new Point3D(x, y, z));
                                            LabelsActivatedInNodes.Add(c, false);
                                        }
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    // The point is appended only after all its values are parsed,
                                    // so c equals the number of nodes fully added. For example,
                                    // NNODE 100 with the 41st node lacking P1 gives c = 40,
                                    // NbNodes = 40 and 40 points in ListNodes. Later element
                                    // checks compare node indices against this reduced count.
                                    NbNodes = c;
                                }
                                catch (XmlException)
                                {
                                    // A value that cannot be converted, or a missing P1 signalled
                                    // by the explicit throw above, ends here with the same
                                    // truncation.
                                    NbNodes = c;
                                }
                                // Closing the subtree skips whatever is left of NODES, so the main
                                // reader continues after it even when reading stopped early.
                                subreaderNodes.Close();
                                break;
                            case "NFBM":
                                // Below 1 the fibre count falls back to 1000, the same default
                                // applied after the loop when the field is still zero.
                                NFibers = c = myXmlReader.ReadElementContentAsInt();
                                if (c < 1)
                                    NFibers = 1000;
                                break;
                            case "FIX":
                                // Each N child describes one supported node. Its first element NN
                                // gives the 1-based node number, followed by pairs of a
                                // degree-of-freedom number and a code string.
                                var subreaderSupport = myXmlReader.ReadSubtree();
                                try
                                {
                                    while (subreaderSupport.ReadToFollowing("N"))
                                    {
                                        var insideReader = subreaderSupport.ReadSubtree();
                                        // NN is converted to a 0-based index, matching ListNodes.
                                        insideReader.ReadToFollowing("NN");
                                        var NNode = insideReader.ReadElementContentAsInt() - 1;

                                        // Each pair creates its own Fixation with a one-entry
                                        // NdlCddl, so a node with three listed pairs produces
                                        // three Fixation objects for the same node.
                                        while (insideReader.IsStartElement())
                                        {
                                            var fixation = new Fixation { Node = NNode, NdlCddl = new Dictionary<int, int>() };
                                            var linkdl = insideReader.ReadElementContentAsInt();
                                            var cddl = insideReader.ReadElementContentAsString().Trim();
                                            int index;
                                            // Codes are interned in Cddls in order of first
                                            // appearance, and the dictionary stores the position.
                                            // For example, starting empty, code "A" at degree 1
                                            // stores index 0; a later "B" stores 1; "A" again
                                            // stores 0. IndexOf is a linear search over the codes
                                            // seen so far.
                                            if ((index = Cddls.IndexOf(cddl)) == -1)
                                            {
                                                index = Cddls.Count();
                                                Cddls.Add(cddl);
                                            }
                                            fixation.NdlCddl.Add(linkdl, index);
                                            Fixations.Add(fixation);
                                        }
                                        insideReader.Close();
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                // This catch handles any exception type and drops it silently.
                                // Fixations read before the failure stay. Closing the outer
                                // subtree below then skips the rest of FIX.
                                subreaderSupport.Close();
                                break;
                            case "SAMES":
                                // Each SAME entry is one text element holding a slave and a master
                                // node number.
                                var subreaderSAMES = myXmlReader.ReadSubtree();
                                XmlReader subreaderSAME = null;
                                try
                                {
                                    while (subreaderSAMES.ReadToFollowing("SAME"))
                                    {
                                        subreaderSAME = null;
                                        subreaderSAME = subreaderSAMES.ReadSubtree();
                                        // A new subtree reader starts before its root element, so
                                        // searching for the same name lands on the root SAME
                                        // itself. Its content is read from there.
                                        subreaderSAME.ReadToFollowing("SAME");
                                        string[] tokens = Helper.SplitArg(subreaderSAME.ReadElementContentAsString());
                                        var sameDef = new SameDef();
                                        // Both numbers are 1-based in the file and stored 0-based.
                                        // Int32.Parse uses the current culture, unlike the
                                        // invariant-culture parsing used for other values in this
                                        // method.
                                        sameDef.SlaveNode = Int32.Parse(tokens[0]) - 1;
                                        sameDef.MasterNode = Int32.Parse(tokens[1]) - 1;
                                        Sames.Add(sameDef);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                subreaderSAMES.Close();
                                // NbSAME counts the whole Sames list, so it also includes any
                                // entries the list held before this element.
                                NbSAME = Sames.Count();
                                break;
                            case "BEAMS":
                                waitingReadFile?.ShowMessage(message + " : Beams");
                                // BEAMS holds a BMS list of section names followed by one group of
                                // values per beam.
                                var subreaderBeams = myXmlReader.ReadSubtree();
                                try
                                {
                                    c = 0;

                                    // A missing BMS throws XmlException, which is caught below
                                    // with c still 0, so NbBeams becomes 0.
                                    if (!subreaderBeams.ReadToFollowing("BMS"))
                                        throw new XmlException("No Beam Section Type Names");

                                    var subreaderBMTypes = subreaderBeams.ReadSubtree();
                                    // ReadStartElement enters BMS. Each ReadElementContentAsString
                                    // then reads one child and moves on to the next sibling, so
                                    // exactly NbBeamSectionType names are taken in order. A beam's
                                    // Section value is a position in this list.
                                    subreaderBMTypes.ReadStartElement();
                                    for (int i1 = 0; i1 < NbBeamSectionType; i1++)
                                    {
                                        var embeddingText = subreaderBMTypes.ReadElementContentAsString().Trim();
                                        BeamSectionTypeNames.Add(embeddingText);
                                    }
                                    subreaderBMTypes.Close();

                                    // reading beams
                                    if (NDim == 2)
                                    {
                                        // In 2D each beam gives four integers after its label:
                                        // first node, third node, second node, then section, each
                                        // 1-based in the file and stored 0-based. Node4 is -1
                                        // because 2D beams have no fourth node.
                                        for (c = 0; c < NbBeams; c++)
                                        {
                                            // When the reader sits on an ETIQUETTE element, its
                                            // value minus one becomes the label. Otherwise the
                                            // label is the 1-based position c + 1.
                                            subreaderBeams.ReadToFollowing("N1");
                                            if (subreaderBeams.Name == "ETIQUETTE")
                                            {
                                                Beams[c].Etiquette = subreaderBeams.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Beams[c].Etiquette = c + 1;
                                            }
                                            // The value after Node1 goes to Node3 and the one
                                            // after that to Node2, so the file order is first
                                            // node, third node, second node.
                                            Beams[c].Node1 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            Beams[c].Node3 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. nodes 3D co-ordinates
                                            Beams[c].Node2 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. of 2nd node of el.
                                            Beams[c].Node4 = -1;
                                            Beams[c].Section = subreaderBeams.ReadElementContentAsInt() - 1; // section type el.
                                            LabelsActivatedInBeams.Add(c, false);
                                            // ListOfThirdNodes receives one Node3 per beam read,
                                            // in beam order, including the beam that fails the
                                            // check below.
                                            ListOfThirdNodes.Add(Beams[c].Node3);

                                            // The first beam whose node index reaches NbNodes or
                                            // whose section reaches NbBeamSectionType sets NbBeams
                                            // to c. The loop then increments c past the new count
                                            // and stops. That beam's data and label entry remain
                                            // but fall outside the count. For example, 50 beams
                                            // with the thirteenth (c = 12) using section index 3
                                            // when only 3 sections exist gives NbBeams = 12.
                                            if (!((Beams[c].Node1 < NbNodes) && (Beams[c].Node2 < NbNodes) && (Beams[c].Node3 < NbNodes)) ||
                                                !(Beams[c].Section < NbBeamSectionType))
                                                NbBeams = c;
                                        }
                                    }
                                    else
                                    {
                                        // The 3D layout adds Node4 after Node2, so each beam gives
                                        // five integers after its label, and the check also covers
                                        // Node4.
                                        for (c = 0; c < NbBeams; c++)
                                        {
                                            subreaderBeams.ReadToFollowing("N1");
                                            if (subreaderBeams.Name == "ETIQUETTE")
                                            {
                                                Beams[c].Etiquette = subreaderBeams.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Beams[c].Etiquette = c + 1;
                                            }
                                            Beams[c].Node1 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            Beams[c].Node3 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. nodes 3D co-ordinates
                                            Beams[c].Node2 = subreaderBeams.ReadElementContentAsInt() - 1; // pos. of 2nd node of el.
                                            Beams[c].Node4 = subreaderBeams.ReadElementContentAsInt() - 1;
                                            Beams[c].Section = subreaderBeams.ReadElementContentAsInt() - 1; // section type el.
                                            LabelsActivatedInBeams.Add(c, false);
                                            ListOfThirdNodes.Add(Beams[c].Node3);

                                            if (!((Beams[c].Node1 < NbNodes) && (Beams[c].Node2 < NbNodes) && (Beams[c].Node3 < NbNodes)
                                                && (Beams[c].Node4 < NbNodes)) || !(Beams[c].Section < NbBeamSectionType))
                                                NbBeams = c;
                                        }
                                    }

                                }
                                catch (InvalidOperationException)
                                {
                                    // A conversion failure or a missing value while reading beam c
                                    // keeps the c complete beams before it.
                                    NbBeams = c;
                                }
                                catch (XmlException)
                                {
                                    NbBeams = c;
                                }
                                // Closing skips the rest of BEAMS, including beams left unread
                                // after a truncation.
                                subreaderBeams.Close();

                                break;
                            case "TRUSSES":
                                {
                                    waitingReadFile?.ShowMessage(message + " : Trusses");
                                    var subreaderTruss = myXmlReader.ReadSubtree();
                                    try
                                    {
                                        c = 0;

                                        // Without TRS the XmlException leaves c at 0, so NbTrusses
                                        // becomes 0.
                                        if (!subreaderTruss.ReadToFollowing("TRS"))
                                            throw new XmlException("No Truss Section Type Names");

                                        var subreaderTRSTypes = subreaderTruss.ReadSubtree();
                                        subreaderTRSTypes.ReadStartElement();
                                        // Exactly NbTrussSectionType names are read as consecutive
                                        // children of TRS. A truss's Section indexes this list.
                                        for (int i1 = 0; i1 < NbTrussSectionType; i1++)
                                            TrussSectionTypeNames.Add(subreaderTRSTypes.ReadElementContentAsString().Trim());
                                        subreaderTRSTypes.Close();

                                        // reading trusses
                                        for (c = 0; c < NbTrusses; c++)
                                        {
                                            // Each truss gives first node, second node and section
                                            // after the label, in that order, all 1-based in the
                                            // file.
                                            subreaderTruss.ReadToFollowing("N1");
                                            if (subreaderTruss.Name == "ETIQUETTE")
                                            {
                                                Trusses[c].Etiquette = subreaderTruss.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Trusses[c].Etiquette = c + 1;
                                            }
                                            Trusses[c].Node1 = subreaderTruss.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            Trusses[c].Node2 = subreaderTruss.ReadElementContentAsInt() - 1; // pos. of 2nd node of el.
                                            Trusses[c].Section = subreaderTruss.ReadElementContentAsInt() - 1; // section type el.
                                            LabelsActivatedInTrusses.Add(c, false);

                                            // The first truss with an out-of-range node or section
                                            // sets NbTrusses to c and ends the loop, with the same
                                            // truncation rule as beams.
                                            if (!((Trusses[c].Node1 < NbNodes) && (Trusses[c].Node2 < NbNodes)) || !(Trusses[c].Section < NbTrussSectionType))
                                                NbTrusses = c;
                                        }
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        NbTrusses = c;
                                    }
                                    catch (XmlException)
                                    {
                                        NbTrusses = c;
                                    }
                                    subreaderTruss.Close();
                                    break;
                                }
                            case "SPRINGS":
                                waitingReadFile?.ShowMessage(message + " : Springs");
                                // Springs have no section list. Each SP element holds a node
                                // number followed by either an angle (2D) or three direction
                                // components (3D).
                                var subreaderSprings = myXmlReader.ReadSubtree();
                                try
                                {
                                    if (NDim == 2)
                                    {
                                        for (c = 0; c < NbSprings; c++)
                                        {
                                            // Each spring is read through its own SP subtree. The
                                            // ETIQUETTE test and the label rule are the same as
                                            // for beams.
                                            subreaderSprings.ReadToFollowing("SP");
                                            var subreaderSpring = subreaderSprings.ReadSubtree();
                                            subreaderSpring.ReadToFollowing("N");
                                            if (subreaderSpring.Name == "ETIQUETTE")
                                            {
                                                Springs[c].Etiquette = subreaderSpring.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Springs[c].Etiquette = c + 1;
                                            }
                                            // In 2D the node number is followed by one angle
                                            // value, which MathLib.GetDirVector turns into the
                                            // direction together with the node position.
                                            Springs[c].Node1 = subreaderSpring.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            double angl = subreaderSpring.ReadElementContentAsDouble();
                                            // The node position is looked up before the bound
                                            // check below. An index past ListNodes makes the list
                                            // indexer throw ArgumentOutOfRangeException, which
                                            // neither catch below handles, so it reaches the outer
                                            // handler.
                                            var nv1 = ListNodes[Springs[c].Node1];
                                            var norm = 0.2;
                                            Springs[c].DirVector = MathLib.GetDirVector(nv1, angl);
                                            // Node2 is a display point: the spring's node position
                                            // plus 0.2 times the direction vector.
                                            Springs[c].Node2 = ListNodes[Springs[c].Node1] + Springs[c].DirVector * norm;
                                            LabelsActivatedInSprings.Add(c, false);

                                            // A node index at or beyond NbNodes sets NbSprings to
                                            // c and ends the loop, like the other element blocks.
                                            if (!(Springs[c].Node1 < NbNodes))
                                                NbSprings = c;
                                        }
                                    }
                                    else
                                    {
                                        for (c = 0; c < NbSprings; c++)
                                        {
                                            subreaderSprings.ReadToFollowing("SP");
                                            var subreaderSpring = subreaderSprings.ReadSubtree();
                                            subreaderSpring.ReadToFollowing("N");
                                            if (subreaderSpring.Name == "ETIQUETTE")
                                            {
                                                Springs[c].Etiquette = subreaderSpring.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Springs[c].Etiquette = c + 1;
                                            }
                                            Springs[c].Node1 = subreaderSpring.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            // In 3D the three values after the node number are
                                            // direction components, passed to
                                            // MathLib.GetDirVector.
                                            var x = subreaderSpring.ReadElementContentAsDouble();
                                            var y = subreaderSpring.ReadElementContentAsDouble();
                                            var z = subreaderSpring.ReadElementContentAsDouble();
                                            Springs[c].DirVector = MathLib.GetDirVector(x, y, z);
                                            var norm = 0.2;
                                            // Uses the same 0.2 factor as 2D, so the drawn end
                                            // point sits at the node plus 0.2 times DirVector.
                                            Springs[c].Node2 = ListNodes[Springs[c].Node1] + Springs[c].DirVector * norm;
                                            LabelsActivatedInSprings.Add(c, false);

                                            if (!(Springs[c].Node1 < NbNodes))
                                                NbSprings = c;
                                        }
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    NbSprings = c;
                                }
                                catch (XmlException)
                                {
                                    NbSprings = c;
                                }
                                subreaderSprings.Close();
                                break;
                            case "SHELLS":
                                waitingReadFile?.ShowMessage(message + " : Shells");
                                // SHELLS holds an SHS name list and then one group of values per
                                // shell, read in the same way as beams.
                                var subreaderShell = myXmlReader.ReadSubtree();
                                try
                                {
                                    c = 0;

                                    if (!subreaderShell.ReadToFollowing("SHS"))
                                        throw new XmlException("No Shell Section Type Names");

                                    var subreaderSHSTypes = subreaderShell.ReadSubtree();
                                    subreaderSHSTypes.ReadStartElement();
                                    for (int i1 = 0; i1 < NbShellSectionType; i1++)
                                    {
                                        // After each name, if the next element is THICKSHELL, it
                                        // and the element after it are read, and only the second
                                        // value is kept in ShellSectionTypeZ0. Sections without
                                        // THICKSHELL add nothing to ShellSectionTypeZ0, so its
                                        // positions match section indices only when every section,
                                        // or none, carries one.
                                        ShellSectionTypeNames.Add(subreaderSHSTypes.ReadElementContentAsString().Trim());
                                        if (subreaderSHSTypes.Name == "THICKSHELL")
                                        {
                                            var eps0 = subreaderSHSTypes.ReadElementContentAsDouble();
                                            ShellSectionTypeZ0.Add(subreaderSHSTypes.ReadElementContentAsDouble());
                                        }
                                    }
                                    subreaderSHSTypes.Close();

                                    // reading shells
                                    for (c = 0; c < NbShells; c++)
                                    {
                                        subreaderShell.ReadToFollowing("N1");
                                        if (subreaderShell.Name == "ETIQUETTE")
                                        {
                                            Shells[c].Etiquette = subreaderShell.ReadElementContentAsInt() - 1;
                                        }
                                        else
                                        {
                                            Shells[c].Etiquette = c + 1;
                                        }
                                        // Four node numbers and a section follow the label, all
                                        // converted from 1-based to 0-based.
                                        Shells[c].Node1 = subreaderShell.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                        Shells[c].Node2 = subreaderShell.ReadElementContentAsInt() - 1; // pos. of 2nd node of el.
                                        Shells[c].Node3 = subreaderShell.ReadElementContentAsInt() - 1; // pos. of 3rd node of el.
                                        Shells[c].Node4 = subreaderShell.ReadElementContentAsInt() - 1; // pos. of 4th node of el.
                                        Shells[c].Section = subreaderShell.ReadElementContentAsInt() - 1; // section type el.

                                        // The first shell with a node index at or beyond NbNodes,
                                        // or a section at or beyond NbShellSectionType, sets
                                        // NbShells to c and ends the loop.
                                        if (!((Shells[c].Node1 < NbNodes) && (Shells[c].Node2 < NbNodes)
                                           && (Shells[c].Node3 < NbNodes) && (Shells[c].Node4 < NbNodes)) || !(Shells[c].Section < NbShellSectionType))
                                            NbShells = c;

                                        // The label entry is added after the check, so the shell
                                        // that fails the check still gets one, keyed by its index.
                                        LabelsActivatedInShells.Add(c, false);
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    NbShells = c;
                                }
                                catch (XmlException)
                                {
                                    NbShells = c;
                                }
                                subreaderShell.Close();
                                break;
                            case "SOLIDS":
                                waitingReadFile?.ShowMessage(message + " : Solids");
                                // Solids carry a material number rather than a section, and there
                                // is no name list to read first.
                                var subreaderSolids = myXmlReader.ReadSubtree();
                                try
                                {
                                    if (NDim == 2)
                                    {
                                        // In 2D a solid has four nodes. Node5 to Node8 are set to
                                        // -1 so code handling eight-node solids can tell them
                                        // apart.
                                        for (c = 0; c < NbSolids; c++)
                                        {
                                            subreaderSolids.ReadToFollowing("N");
                                            if (subreaderSolids.Name == "ETIQUETTE")
                                            {
                                                Solids[c].Etiquette = subreaderSolids.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Solids[c].Etiquette = c + 1;
                                            }
                                            Solids[c].Node1 = subreaderSolids.ReadElementContentAsInt() - 1; // pos. of 1st node of el.
                                            Solids[c].Node2 = subreaderSolids.ReadElementContentAsInt() - 1; // pos. of 2nd node of el.
                                            Solids[c].Node3 = subreaderSolids.ReadElementContentAsInt() - 1; // pos. of 3rd node of el.
                                            Solids[c].Node4 = subreaderSolids.ReadElementContentAsInt() - 1; // pos. of 4th node of el.

                                            Solids[c].Node5 = Solids[c].Node6 = Solids[c].Node7 = Solids[c].Node8 = -1;
                                            Solids[c].Material = subreaderSolids.ReadElementContentAsInt() - 1; // number of material
                                            // Truncation happens when a node index reaches NbNodes
                                            // or when the stored material, already reduced by one,
                                            // is greater than NbMaterials.
                                            if (!((Solids[c].Node1 < NbNodes) && (Solids[c].Node2 < NbNodes) && (Solids[c].Node3 < NbNodes)
                                                && (Solids[c].Node4 < NbNodes)) || Solids[c].Material > NbMaterials)
                                                NbSolids = c;
                                        }
                                    }
                                    else
                                    {
                                        // In 3D a solid gives eight node numbers and then the
                                        // material, all 1-based in the file.
                                        for (c = 0; c < NbSolids; c++)
                                        {
                                            subreaderSolids.ReadToFollowing("N");
                                            if (subreaderSolids.Name == "ETIQUETTE")
                                            {
                                                Solids[c].Etiquette = subreaderSolids.ReadElementContentAsInt() - 1;
                                            }
                                            else
                                            {
                                                Solids[c].Etiquette = c + 1;
                                            }
                                            Solids[c].Node5 = Solids[c].Node6 = Solids[c].Node7 = Solids[c].Node8 = -1;
                                            Solids[c].Node1 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node2 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node3 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node4 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node5 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node6 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node7 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Node8 = subreaderSolids.ReadElementContentAsInt() - 1;
                                            Solids[c].Material = subreaderSolids.ReadElementContentAsInt() - 1; // material
                                            // The same truncation rule as in 2D, applied to all
                                            // eight nodes.
                                            if (!((Solids[c].Node1 < NbNodes) && (Solids[c].Node2 < NbNodes) && (Solids[c].Node3 < NbNodes) && (Solids[c].Node4 < NbNodes)
                                                && (Solids[c].Node5 < NbNodes) && (Solids[c].Node6 < NbNodes) && (Solids[c].Node7 < NbNodes) && (Solids[c].Node8 < NbNodes)) || Solids[c].Material > NbMaterials)
                                                NbSolids = c;
                                        }
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    NbSolids = c;
                                }
                                catch (XmlException)
                                {
                                    NbSolids = c;
                                }
                                // Closing the subtree skips any solids not read because of a
                                // truncation or an exception.
                                subreaderSolids.Close();
                                break;

                            case "RELAX":
                                waitingReadFile?.ShowMessage(message + " : Relaxations");
                                // RELAX is scanned node by node. Only a BEAMS child is handled,
                                // and other nodes are stepped over with Read, which enters
                                // elements rather than skipping them.
                                var subreaderRelax = myXmlReader.ReadSubtree();
                                try
                                {
                                    while (!subreaderRelax.EOF)
                                    {
                                        if (subreaderRelax.IsStartElement())
                                        {
                                            switch (subreaderRelax.Name)
                                            {
                                                case "BEAMS":
                                                    XmlReader subreaderRL = null;
                                                    // ReadToFollowing searches forward through the rest
                                                    // of the RELAX subtree, so it collects every later
                                                    // RLX in RELAX, not only those inside this BEAMS
                                                    // element. When none are left, the reader is at EOF
                                                    // and the outer while ends.
                                                    while (subreaderRelax.ReadToFollowing("RLX"))
                                                    {
                                                        subreaderRL = null;
                                                        subreaderRL = subreaderRelax.ReadSubtree();
                                                        // The new subtree starts before its root, so this
                                                        // search lands on the RLX element itself before its
                                                        // text is read.
                                                        subreaderRL.ReadToFollowing("RLX");
                                                        // The first token is the 1-based beam number. In 2D
                                                        // it is followed by three values per beam end, six
                                                        // in all. In 3D it is followed by seven values per
                                                        // end, fourteen in all.
                                                        string[] tokens = Helper.SplitArg(subreaderRL.ReadElementContentAsString());
                                                        int index = Int32.Parse(tokens[0]) - 1;
                                                        if (NDim == 2)
                                                        {
                                                            // Lines with too few tokens are skipped, and that
                                                            // beam keeps its previous RelBeamNumber.
                                                            if (tokens.Length < 7)
                                                                continue;
                                                            var node1 = new RelaxNode(Double.Parse(tokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                                            var node2 = new RelaxNode(Double.Parse(tokens[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                                            var beamSubtypeDef = new RelaxBeam(node1, node2, NDim);
                                                            // Distinct release definitions are stored once.
                                                            // RelBeamNumber is the 1-based position of the
                                                            // matching definition, found through the list's
                                                            // equality check. For example, definitions A, B, A
                                                            // give the numbers 1, 2, 1.
                                                            if (!ListOfBeamRelaxTypes.Contains(beamSubtypeDef))
                                                            {
                                                                ListOfBeamRelaxTypes.Add(beamSubtypeDef);
                                                                c = ListOfBeamRelaxTypes.Count();
                                                            }
                                                            else
                                                            {
                                                                c = ListOfBeamRelaxTypes.FindIndex(a => a.Equals(beamSubtypeDef)) + 1;
                                                            }
                                                            // The beam number comes straight from the file, so
                                                            // Beams must already exist from NBM and BEAMS, and
                                                            // the number must fall inside the array.
                                                            Beams[index].RelBeamNumber = c;
                                                        }
                                                        else
                                                        {
                                                            if (tokens.Length < 15)
                                                                continue;
                                                            var node1 = new RelaxNode(
                                                                Double.Parse(tokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                                            var node2 = new RelaxNode(
                                                                Double.Parse(tokens[8], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[9], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[10], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[11], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[12], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[13], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture),
                                                                Double.Parse(tokens[14], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                                            var beamSubTypeDef = new RelaxBeam(node1, node2, NDim);
                                                            // The 3D path deduplicates in the same way as 2D,
                                                            // comparing with the same equality.
                                                            if (!ListOfBeamRelaxTypes.Contains(beamSubTypeDef))
                                                            {
                                                                ListOfBeamRelaxTypes.Add(beamSubTypeDef);
                                                                c = ListOfBeamRelaxTypes.Count();
                                                            }
                                                            else
                                                            {
                                                                c = ListOfBeamRelaxTypes.FindIndex(a => a.Equals(beamSubTypeDef)) + 1;
                                                            }
                                                            Beams[index].RelBeamNumber = c;
                                                        }
                                                        subreaderRL.Close();
                                                        subreaderRL = null;
                                                    }
                                                    break;
                                                default:
                                                    subreaderRelax.Read();
                                                    break;
                                            }
                                        }
                                        else
                                            subreaderRelax.Read();
                                    }
                                    // Reached only when the scan finishes normally. The catches
                                    // below end RELAX silently, and relaxation numbers already
                                    // assigned to beams stay.
                                    subreaderRelax.Close();
                                }
                                catch (InvalidOperationException)
                                {
                                }
                                catch (XmlException)
                                {
                                }

                                break;
                            case "FRONTIERS":
                                waitingReadFile?.ShowMessage(message + " : Frontiers");
                                // Each S element names one solid, then lists face entries that
                                // assign frontier names to its faces.
                                var subreaderFrontiers = myXmlReader.ReadSubtree();
                                XmlReader insideReaderB = null;
                                try
                                {
                                    while (subreaderFrontiers.ReadToFollowing("S"))
                                    {
                                        insideReaderB = null;
                                        insideReaderB = subreaderFrontiers.ReadSubtree();
                                        insideReaderB.ReadToFollowing("NSOL");
                                        // NSOL is the 1-based solid number, stored 0-based for
                                        // indexing Solids.
                                        var solidNumber = insideReaderB.ReadElementContentAsInt() - 1;
                                        while (insideReaderB.IsStartElement())
                                        {
                                            var content = insideReaderB.ReadElementContentAsString();
                                            // The first character of the text is the face number,
                                            // and the name starts at index 2, after one separator
                                            // character. For example, "4 XYZ" gives face 4 and the
                                            // name "XYZ". The face is parsed with Convert.ToInt32,
                                            // which uses the current culture.
                                            var faceNumber = Convert.ToInt32(content.Substring(0, 1));
                                            content = content.Substring(2);
                                            int index;
                                            // Frontier names are interned in ListFrontiers in
                                            // order of first appearance, so equal names on
                                            // different faces share one index.
                                            if ((index = ListFrontiers.IndexOf(content)) == -1)
                                            {
                                                index = ListFrontiers.Count();
                                                ListFrontiers.Add(content);
                                            }
                                            // The solid's face field receives the 1-based index of
                                            // the name. A face number outside 1 to 6 matches no
                                            // case and sets nothing, although the name has already
                                            // been added to ListFrontiers.
                                            switch (faceNumber)
                                            {
                                                case 1:
                                                    Solids[solidNumber].Frontier1 = index + 1;
                                                    break;
                                                case 2:
                                                    Solids[solidNumber].Frontier2 = index + 1;
                                                    break;
                                                case 3:
                                                    Solids[solidNumber].Frontier3 = index + 1;
                                                    break;
                                                case 4:
                                                    Solids[solidNumber].Frontier4 = index + 1;
                                                    break;
                                                case 5:
                                                    Solids[solidNumber].Frontier5 = index + 1;
                                                    break;
                                                case 6:
                                                    Solids[solidNumber].Frontier6 = index + 1;
                                                    break;
                                            }
                                        }
                                        insideReaderB.Close();
                                        insideReaderB = null;
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    // On failure the inner reader is closed if one is open.
                                    // Frontiers already assigned stay, and the outer subtree is
                                    // closed below.
                                    if (insideReaderB != null)
                                    {
                                        insideReaderB.Close();
                                    }
                                }
                                catch (XmlException)
                                {
                                    if (insideReaderB != null)
                                    {
                                        insideReaderB.Close();
                                    }
                                }
                                subreaderFrontiers.Close();
                                break;
                            case "VOIDS":
                                waitingReadFile?.ShowMessage(message + " : Voids");
                                // Voids are numbered in file order from 1. Each VD element raises
                                // the number, and ListVoids receives 1, 2, 3 and so on.
                                var voidIndex = 0;
                                var subreaderVoids = myXmlReader.ReadSubtree();
                                XmlReader subreaderVSF = null;
                                XmlReader insideReaderR = null;
                                try
                                {
                                    while (subreaderVoids.ReadToFollowing("VD"))
                                    {
                                        voidIndex++;
                                        ListVoids.Add(voidIndex);
                                        insideReaderR = subreaderVoids.ReadSubtree();
                                        // VSF entries are looked for only inside the current VD
                                        // subtree. Each one marks a solid face as bounding this
                                        // void.
                                        while (insideReaderR.ReadToFollowing("VSF"))
                                        {
                                            subreaderVSF = null;
                                            subreaderVSF = insideReaderR.ReadSubtree();
                                            subreaderVSF.ReadToFollowing("VSF");
                                            string[] array = Helper.SplitArg(subreaderVSF.ReadElementContentAsString());
                                            // Both numbers are 1-based. For example, the text "7
                                            // 2" inside the second VD sets Solids[6].VoidSurf2 to
                                            // 2.
                                            var solidNumber = Int32.Parse(array[0]);
                                            var faceNumber = Int32.Parse(array[1]);
                                            switch (faceNumber)
                                            {
                                                case 1:
                                                    Solids[solidNumber - 1].VoidSurf1 = voidIndex;
                                                    break;
                                                case 2:
                                                    Solids[solidNumber - 1].VoidSurf2 = voidIndex;
                                                    break;
                                                case 3:
                                                    Solids[solidNumber - 1].VoidSurf3 = voidIndex;
                                                    break;
                                                case 4:
                                                    Solids[solidNumber - 1].VoidSurf4 = voidIndex;
                                                    break;
                                                case 5:
                                                    Solids[solidNumber - 1].VoidSurf5 = voidIndex;
                                                    break;
                                                case 6:
                                                    Solids[solidNumber - 1].VoidSurf6 = voidIndex;
                                                    break;
                                            }
                                            subreaderVSF.Close();
                                            subreaderVSF = null;
                                        }
                                        insideReaderR.Close();
                                        insideReaderR = null;
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                    // Whichever inner readers are still open are closed. Void
                                    // surfaces assigned before the failure stay in Solids.
                                    if (insideReaderR != null)
                                    {
                                        insideReaderR.Close();
                                    }
                                    if (subreaderVSF != null)
                                    {
                                        subreaderVSF.Close();
                                    }
                                }
                                catch (XmlException)
                                {
                                    if (insideReaderR != null)
                                    {
                                        insideReaderR.Close();
                                    }
                                    if (subreaderVSF != null)
                                    {
                                        subreaderVSF.Close();
                                    }
                                }
                                subreaderVoids.Close();
                                break;
                            case "MATERIALS":
                                waitingReadFile?.ShowMessage(message + " : Materials");
                                // The first MT is located, and then NbMaterials consecutive
                                // element contents are read as material texts. There is no local
                                // catch here, so fewer elements than NbMaterials ends in the outer
                                // handler and application shutdown.
                                var subreaderMaterials = myXmlReader.ReadSubtree();
                                subreaderMaterials.ReadToFollowing("MT");
                                for (c = 0; c < NbMaterials; c++)
                                {
                                    var matContent = subreaderMaterials.ReadElementContentAsString();
                                    Materials.Add(matContent);
                                }
                                // Called once with the complete list, after every material text
                                // has been appended.
                                MaterialsParser.FixDuplicatedNames(Materials);
                                subreaderMaterials.Close();
                                break;
                            case "NRSHELLTHICK":
                                waitingReadFile?.ShowMessage(message + " : Thicknesses for Rectangular interpolation");
                                // One empty list per shell section is created first, so the
                                // assignment by section index further down works whatever order
                                // the TYPE blocks come in.
                                for (c = 0; c < NbShellSectionType; c++)
                                    SHSTThicks.Add(new List<double>());
                                var nextReader = myXmlReader.ReadSubtree();
                                for (c = 0; c < NbShellSectionType; c++)
                                {
                                    // Each TYPE block gives the 1-based section number, the number
                                    // of layers, and then that many layer thicknesses. There is no
                                    // local catch, so a bad block goes to the outer handler.
                                    nextReader.ReadToFollowing("TYPE");
                                    var tempThicksList = new List<double>();
                                    var indexSection = nextReader.ReadElementContentAsInt() - 1;
                                    // SHSTNThick is appended in file order, while the thicknesses
                                    // are stored by section index. DSHELL reads
                                    // SHSTNThick[section], so the two agree when the TYPE blocks
                                    // are listed in section order.
                                    SHSTNThick.Add(nextReader.ReadElementContentAsInt());
                                    for (var j = 0; j < SHSTNThick[c]; j++)
                                    {
                                        tempThicksList.Add(nextReader.ReadElementContentAsDouble());
                                    }
                                    // A section number outside 1 to NbShellSectionType makes the
                                    // list indexer throw, which ends in the outer handler.
                                    SHSTThicks[indexSection] = tempThicksList;
                                }
                                nextReader.Close();
                                break;

                            case "SECT":
                                waitingReadFile?.ShowMessage(message + " : Sections");
                                // SECT holds S blocks, each gathered into one SectionTemps with
                                // its element, its point and a list of timed nodal temperature
                                // sets. There is no local catch.
                                var subreaderSECT = myXmlReader.ReadSubtree();
                                while (subreaderSECT.Read())
                                {
                                    if (subreaderSECT.IsStartElement())
                                    {
                                        switch (subreaderSECT.Name)
                                        {
                                            case "S":
                                                var insideReaderC = subreaderSECT.ReadSubtree();
                                                var sTemp = new SectionTemps();
                                                // Recognised children are consumed by the
                                                // ReadElementContentAs calls, which advance the
                                                // reader themselves. Anything else is stepped over
                                                // with Read, so the loop always makes progress until
                                                // EOF.
                                                while (!insideReaderC.EOF)
                                                {
                                                    if (insideReaderC.IsStartElement())
                                                    {
                                                        switch (insideReaderC.Name)
                                                        {
                                                            case "ElemSect":
                                                                sTemp.ElementSection = insideReaderC.ReadElementContentAsInt();
                                                                break;
                                                            case "PtSect":
                                                                sTemp.PointSection = insideReaderC.ReadElementContentAsInt();
                                                                break;
                                                            case "STEP":
                                                                // A StepTemp is appended first, and its time and
                                                                // temperatures are then filled in through the last
                                                                // element of the list.
                                                                sTemp.StepTemps.Add(new StepTemp());
                                                                insideReaderC.ReadToFollowing("TIME");
                                                                var time = insideReaderC.ReadElementContentAsDouble();
                                                                sTemp.StepTemps[sTemp.StepTemps.Count - 1].Time = time;
                                                                // One temperature per node, read as consecutive
                                                                // elements starting at the first T, so NNODE must
                                                                // come before SECT.
                                                                var temperatures = new double[NbNodes];
                                                                var insideReaderD = insideReaderC.ReadSubtree();
                                                                insideReaderD.ReadToFollowing("T");
                                                                for (c = 0; c < NbNodes; c++)
                                                                {
                                                                    temperatures[c] = insideReaderD.ReadElementContentAsDouble();
                                                                }
                                                                sTemp.StepTemps[sTemp.StepTemps.Count - 1].Temperatures = temperatures;
                                                                insideReaderD.Close();
                                                                break;
                                                            default:
                                                                insideReaderC.Read();
                                                                break;
                                                        }
                                                    }
                                                    else insideReaderC.Read();
                                                }
                                                // One SectionTemps is added per S element, in file
                                                // order.
                                                SecsTemp.Add(sTemp);
                                                break;
                                            default:
                                                break;
                                        }


                                    } // End of si Start element
                                }
                                break;
                            case "ElemSect":
                                // These top-level values are held in e and i and stamped on every
                                // temperature step read afterwards, not on steps read before them.
                                e = myXmlReader.ReadElementContentAsInt();
                                break;
                            case "PtSect":
                                i = myXmlReader.ReadElementContentAsInt();
                                break;

                            case "LOADS":
                                waitingReadFile?.ShowMessage(message + " : Loads");
                                // LOADS works as a small state machine. FCT opens a load function,
                                // and each NLO, DBM, DSH, TLB or TGB entry that follows is stored
                                // under that function's name.
                                var subreaderLoads = myXmlReader.ReadSubtree();
                                try
                                {
                                    string funcName = null;
                                    XmlReader subreader;
                                    while (!subreaderLoads.EOF)
                                    {
                                        if (subreaderLoads.IsStartElement())
                                        {
                                            switch (subreaderLoads.Name)
                                            {
                                                case "FCT":
                                                    // Each FCT gets fresh dictionaries. The first entry
                                                    // of a given kind registers that dictionary object
                                                    // under funcName, and later entries change the same
                                                    // object in place, so the registered value sees
                                                    // them. A function with no entries of one kind gets
                                                    // no key in that kind's map. If a function name
                                                    // repeats, ContainsKey finds the first registration,
                                                    // so the new dictionaries are filled but not
                                                    // registered.
                                                    funcName = subreaderLoads.ReadElementContentAsString();
                                                    Functions.Add(funcName);
                                                    NodeLoads = new Dictionary<int, List<double>>(NbNodes);
                                                    BeamLoads = new Dictionary<int, List<double>>(NbBeams);
                                                    TrapLocalBeamLoads = new Dictionary<int, TrapLoad>(NbBeams);
                                                    TrapGlobalBeamLoads = new Dictionary<int, TrapLoad>(NbBeams);
                                                    ShellLoads = new Dictionary<int, List<double>>(NbShells);
                                                    break;
                                                case "NLO":
                                                    subreader = subreaderLoads.ReadSubtree();
                                                    // NLO gives the 1-based node number N, then a value
                                                    // count, then that many values.
                                                    subreader.ReadToDescendant("N");
                                                    var nodeNum = subreader.ReadElementContentAsInt() - 1;
                                                    var nDof = subreader.ReadElementContentAsInt();
                                                    var nodeLoad = new List<double>(nDof);
                                                    for (int i1 = 0; i1 < nDof; i1++)
                                                    {
                                                        nodeLoad.Add(subreader.ReadElementContentAsDouble());
                                                    }
                                                    // A node listed twice under the same function keeps
                                                    // only its last load.
                                                    if (!NodeLoads.ContainsKey(nodeNum))
                                                        NodeLoads.Add(nodeNum, nodeLoad);
                                                    else
                                                        NodeLoads[nodeNum] = nodeLoad;
                                                    subreader.Close();
                                                    if (!LoadVectorsNodeload.ContainsKey(funcName))
                                                        LoadVectorsNodeload.Add(funcName, NodeLoads);
                                                    break;
                                                case "DBM":
                                                    subreader = subreaderLoads.ReadSubtree();
                                                    subreader.ReadToDescendant("BM");
                                                    var beamNum = subreader.ReadElementContentAsInt() - 1;
                                                    // The list is registered before it is filled. Since
                                                    // the dictionary holds the same list object, the
                                                    // NDim values added below appear in the stored
                                                    // entry.
                                                    var beamDistrLoad = new List<double>(NDim);
                                                    if (BeamLoads.ContainsKey(beamNum))
                                                        BeamLoads[beamNum] = beamDistrLoad;
                                                    else
                                                        BeamLoads.Add(beamNum, beamDistrLoad);
                                                    for (int i1 = 0; i1 < NDim; i1++)
                                                        beamDistrLoad.Add(subreader.ReadElementContentAsDouble());
                                                    subreader.Close();
                                                    if (!LoadVectorsDistrbeam.ContainsKey(funcName))
                                                        LoadVectorsDistrbeam.Add(funcName, BeamLoads);
                                                    break;
                                                case "DSH":
                                                    subreader = subreaderLoads.ReadSubtree();
                                                    // Shell distributed loads follow the same pattern as
                                                    // beam loads: a 1-based shell number and NDim
                                                    // values, with a repeated shell replacing the
                                                    // earlier entry.
                                                    subreader.ReadToDescendant("SH");
                                                    var shellNum = subreader.ReadElementContentAsInt() - 1;
                                                    var shellDistrLoad = new List<double>(NDim);
                                                    if (ShellLoads.ContainsKey(shellNum))
                                                        ShellLoads[shellNum] = shellDistrLoad;
                                                    else
                                                        ShellLoads.Add(shellNum, shellDistrLoad);
                                                    for (int i1 = 0; i1 < NDim; i1++)
                                                        shellDistrLoad.Add(subreader.ReadElementContentAsDouble());
                                                    subreader.Close();
                                                    if (!LoadVectorsDistrshell.ContainsKey(funcName))
                                                        LoadVectorsDistrshell.Add(funcName, ShellLoads);
                                                    break;
                                                case "TLB":  // Valeurs à l'extrémité de l'élément.
                                                    subreader = null;
                                                    subreader = subreaderLoads.ReadSubtree();
                                                    subreader.ReadToFollowing("TLB");
                                                    // The TLB text is split into tokens. The first is
                                                    // the 1-based beam number, followed by the load at
                                                    // each end: two components per end in 2D, three in
                                                    // 3D.
                                                    string[] loadV = Helper.SplitArg(subreader.ReadElementContentAsString());
                                                    var num = 0;
                                                    var beamLoadNum = int.Parse(loadV[num++], System.Globalization.NumberStyles.Any,
                                                        System.Globalization.CultureInfo.InvariantCulture) - 1;
                                                    var locLoad = new TrapLoad();
                                                    if (NDim == 2)
                                                    {
                                                        // A line with fewer tokens than a full 2D record
                                                        // leaves the case early, and no load is stored for
                                                        // that beam.
                                                        if (loadV.Length < 5)
                                                            break;
                                                        locLoad.Load1x = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load1y = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load2x = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load2y = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                    }
                                                    else
                                                    {
                                                        if (loadV.Length < 7)
                                                            break;
                                                        locLoad.Load1x = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load1y = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load1z = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load2x = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load2y = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        locLoad.Load2z = double.Parse(loadV[num++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                    }

                                                    // A repeated beam under the same function replaces
                                                    // the earlier trapezoidal load. The function's map
                                                    // entry is registered only once.
                                                    if (!TrapLocalBeamLoads.ContainsKey(beamLoadNum))
                                                        TrapLocalBeamLoads.Add(beamLoadNum, locLoad);
                                                    else
                                                        TrapLocalBeamLoads[beamLoadNum] = locLoad;
                                                    if (!LoadVectorsTrapLocalBeam.ContainsKey(funcName))
                                                        LoadVectorsTrapLocalBeam.Add(funcName, TrapLocalBeamLoads);
                                                    subreader.Close();
                                                    subreader = null;
                                                    break;
                                                case "TGB":  // Valeurs à l'extrémité de l'élément.
                                                    subreader = null;
                                                    subreader = subreaderLoads.ReadSubtree();
                                                    subreader.ReadToFollowing("TGB");
                                                    // TGB has the same layout as TLB, but the values go
                                                    // into the global-axes dictionary and map.
                                                    string[] globLoad = Helper.SplitArg(subreader.ReadElementContentAsString());
                                                    var num1 = 0;
                                                    var beamLoadNum1 = int.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any,
                                                        System.Globalization.CultureInfo.InvariantCulture) - 1;
                                                    var glbLoad1 = new TrapLoad();
                                                    if (NDim == 2)
                                                    {
                                                        if (globLoad.Length < 5)
                                                            break;
                                                        glbLoad1.Load1x = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load1y = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load2x = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load2y = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                    }
                                                    else
                                                    {
                                                        if (globLoad.Length < 7)
                                                            break;
                                                        glbLoad1.Load1x = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load1y = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load1z = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load2x = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load2y = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        glbLoad1.Load2z = double.Parse(globLoad[num1++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                    }

                                                    if (!TrapGlobalBeamLoads.ContainsKey(beamLoadNum1))
                                                        TrapGlobalBeamLoads.Add(beamLoadNum1, glbLoad1);
                                                    else
                                                        TrapGlobalBeamLoads[beamLoadNum1] = glbLoad1;
                                                    if (!LoadVectorsTrapGlobalBeam.ContainsKey(funcName))
                                                        LoadVectorsTrapGlobalBeam.Add(funcName, TrapGlobalBeamLoads);
                                                    subreader.Close();
                                                    subreader = null;
                                                    break;
                                                default:
                                                    // Unknown nodes are stepped over with Read, which
                                                    // enters elements, so load entries nested one level
                                                    // deeper are still reached.
                                                    subreaderLoads.Read();
                                                    break;
                                            }
                                        }
                                        else subreaderLoads.Read();
                                    }
                                    subreaderLoads.Close();
                                }
                                catch (InvalidOperationException)
                                {
                                }
                                catch (XmlException)
                                {
                                }
                                break;
                            case "STEP":
                                // When results are not wanted, the first STEP stops the whole
                                // read, leaving exactly the model data that came before it.
                                if (!readResults)
                                {
                                    stopReading = true;
                                    break;
                                }
                                waitingReadFile?.ShowMessage(message + " : Time Steps");
                                var subreaderSTEP = myXmlReader.ReadSubtree();
                                var time1 = 0.0;
                                // Fresh arrays are made for every step, so the records stored
                                // below never share temperature or void arrays.
                                var temperatures1 = new double[NbNodes];
                                var tVoids = new double[NbVoids];
                                if (TypeScenario == Scenario.OldTemperat)
                                {
                                    try
                                    {
                                        // The TIME value is followed by an element whose T
                                        // children hold one temperature per node in node order.
                                        subreaderSTEP.ReadToFollowing("TIME");
                                        time1 = subreaderSTEP.ReadElementContentAsDouble();
                                        var insideReaderE = subreaderSTEP.ReadSubtree();
                                        insideReaderE.ReadToFollowing("T");
                                        for (c = 0; c < NbNodes; c++)
                                            temperatures1[c] = insideReaderE.ReadElementContentAsDouble();
                                        insideReaderE.Close();
                                    }
                                    catch (InvalidOperationException)
                                    {
                                    }
                                    catch (XmlException)
                                    {
                                    }
                                    // After the inner reader closes, the step reader sits on the
                                    // end tag of the temperature container, and this call consumes
                                    // it. If the block above failed before reaching that point,
                                    // this call may throw, and the exception is handled only by
                                    // the outer handler.
                                    subreaderSTEP.ReadEndElement();
                                    // if there is voids
                                    if (NbVoids > 0 && subreaderSTEP.IsStartElement() && subreaderSTEP.Name == "TVOIDS")
                                    {
                                        HasTVoids = true;
                                        var insideReaderF = subreaderSTEP.ReadSubtree();
                                        insideReaderF.ReadToFollowing("T");
                                        for (c = 0; c < NbVoids; c++)
                                        {
                                            string[] array = Helper.SplitArg(insideReaderF.ReadElementContentAsString());
                                            var number = Int32.Parse(array[0]);
                                            tVoids[number - 1] = double.Parse(array[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        insideReaderF.Close();
                                        // The record captures the ElemSect and PtSect values
                                        // current at this point in the file.
                                        StepsTempOld.Add(new StepTempOld
                                        {
                                            Time = time1,
                                            Temperatures = temperatures1,
                                            TVoids = tVoids,
                                            ElementSection = e,
                                            PointSection = i
                                        });
                                    }
                                    else
                                    {
                                        HasTVoids = false;
                                        StepsTempOld.Add(new StepTempOld
                                        {
                                            Time = time1,
                                            Temperatures = temperatures1,
                                            ElementSection = e,
                                            PointSection = i
                                        });
                                    }
                                }
                                else if (TypeScenario == Scenario.Temperature)
                                {
                                    // Same layout and error handling as the old temperature path,
                                    // but the records go to StepsTemp.
                                    try
                                    {
                                        subreaderSTEP.ReadToFollowing("TIME");
                                        time1 = subreaderSTEP.ReadElementContentAsDouble();
                                        var insideReaderE = subreaderSTEP.ReadSubtree();
                                        insideReaderE.ReadToFollowing("T");
                                        for (c = 0; c < NbNodes; c++)
                                            temperatures1[c] = insideReaderE.ReadElementContentAsDouble();
                                        insideReaderE.Close();

                                    }
                                    catch (InvalidOperationException)
                                    {
                                    }
                                    catch (XmlException)
                                    {
                                    }
                                    subreaderSTEP.ReadEndElement();
                                    // if there is voids
                                    if (NbVoids > 0 && subreaderSTEP.IsStartElement() && subreaderSTEP.Name == "TVOIDS")
                                    {
                                        HasTVoids = true;
                                        var insideReaderF = subreaderSTEP.ReadSubtree();
                                        insideReaderF.ReadToFollowing("T");
                                        for (c = 0; c < NbVoids; c++)
                                        {
                                            string[] array = Helper.SplitArg(insideReaderF.ReadElementContentAsString());
                                            var number = Int32.Parse(array[0]);
                                            tVoids[number - 1] = Double.Parse(array[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        insideReaderF.Close();
                                        StepsTemp.Add(new StepTemp
                                        {
                                            Time = time1,
                                            Temperatures = temperatures1,
                                            TVoids = tVoids,
                                            ElementSection = e,
                                            PointSection = i
                                        });
                                    }
                                    else
                                    {
                                        HasTVoids = false;
                                        StepsTemp.Add(new StepTemp
                                        {
                                            Time = time1,
                                            Temperatures = temperatures1,
                                            ElementSection = e,
                                            PointSection = i
                                        });
                                    }
                                }
                                else if (TypeScenario == Scenario.Mechanical)
                                {
                                    // One displacement record per node, in node order. For each
                                    // node, ND gives how many values follow.
                                    var deform = new Displacement[NbNodes];
                                    try
                                    {
                                        subreaderSTEP.ReadToFollowing("TIME");
                                        time1 = subreaderSTEP.ReadElementContentAsDouble();
                                        var insideReaderE = subreaderSTEP.ReadSubtree();
                                        insideReaderE.ReadToFollowing("ND");
                                        for (c = 0; c < NbNodes; c++)
                                        {
                                            deform[c].TypeOfDisplacement = insideReaderE.ReadElementContentAsInt();
                                            // Codes 1, 2, 3, 6 and 7 read that many D values from
                                            // the element that follows. Code 0 reads nothing.
                                            // Other codes read nothing either, leaving that node's
                                            // values at their defaults.
                                            switch (deform[c].TypeOfDisplacement)
                                            {
                                                case 0:
                                                    break;
                                                case 1:
                                                    // The values sit in the element after the count,
                                                    // read through its subtree. Closing the subtree
                                                    // leaves the reader on that element's end tag, which
                                                    // ReadEndElement consumes before the next node.
                                                    var inside = insideReaderE.ReadSubtree();
                                                    try
                                                    {
                                                        inside.ReadToFollowing("D");
                                                        deform[c].Displacement1 = inside.ReadElementContentAsDouble();
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    inside.Close();
                                                    insideReaderE.ReadEndElement();
                                                    break;
                                                case 2:
                                                    var inside2 = insideReaderE.ReadSubtree();
                                                    try
                                                    {
                                                        inside2.ReadToFollowing("D");
                                                        deform[c].Displacement1 = inside2.ReadElementContentAsDouble();
                                                        deform[c].Displacement2 = inside2.ReadElementContentAsDouble();
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }

                                                    inside2.Close();
                                                    insideReaderE.ReadEndElement();
                                                    break;
                                                case 3:
                                                    var inside3 = insideReaderE.ReadSubtree();
                                                    try
                                                    {
                                                        inside3.ReadToFollowing("D");
                                                        deform[c].Displacement1 = inside3.ReadElementContentAsDouble();
                                                        deform[c].Displacement2 = inside3.ReadElementContentAsDouble();
                                                        deform[c].Displacement3 = inside3.ReadElementContentAsDouble();
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    inside3.Close();
                                                    insideReaderE.ReadEndElement();
                                                    break;
                                                case 6:
                                                    var inside4 = insideReaderE.ReadSubtree();
                                                    try
                                                    {
                                                        inside4.ReadToFollowing("D");
                                                        deform[c].Displacement1 = inside4.ReadElementContentAsDouble();
                                                        deform[c].Displacement2 = inside4.ReadElementContentAsDouble();
                                                        deform[c].Displacement3 = inside4.ReadElementContentAsDouble();
                                                        deform[c].Displacement4 = inside4.ReadElementContentAsDouble();
                                                        deform[c].Displacement5 = inside4.ReadElementContentAsDouble();
                                                        deform[c].Displacement6 = inside4.ReadElementContentAsDouble();
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    inside4.Close();
                                                    insideReaderE.ReadEndElement();
                                                    break;
                                                case 7:
                                                    var inside5 = insideReaderE.ReadSubtree();
                                                    try
                                                    {
                                                        inside5.ReadToFollowing("D");
                                                        deform[c].Displacement1 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement2 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement3 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement4 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement5 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement6 = inside5.ReadElementContentAsDouble();
                                                        deform[c].Displacement7 = inside5.ReadElementContentAsDouble();
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    inside5.Close();
                                                    insideReaderE.ReadEndElement();
                                                    break;
                                            }
                                        }
                                        // local variables init
                                        StepDisp stepDispTemp = new StepDisp();
                                        stepDispTemp.Time = time1;
                                        stepDispTemp.Displacements = deform;
                                        stepDispTemp.MNVForcesInBeams = null;
                                        stepDispTemp.EIinBeams = null;
                                        stepDispTemp.HyLoadsInBeams = null;
                                        stepDispTemp.MembraneForcesInShells = null;
                                        stepDispTemp.BendingForcesInShells = null;
                                        stepDispTemp.DeformVectsV = null;
                                        stepDispTemp.DeformVectsA = null;
                                        // Minima start high and maxima start low so that the first
                                        // value read replaces them. The membrane force bounds
                                        // start at ±10000 rather than ±1e20, so a reported MaxNx
                                        // is never below -10000 and MinNx never above 10000.
                                        stepDispTemp.MaxNx = -10000;
                                        stepDispTemp.MaxNy = -10000;
                                        stepDispTemp.MaxNxy = -10000;
                                        stepDispTemp.MinNx = 10000;
                                        stepDispTemp.MinNy = 10000;
                                        stepDispTemp.MinNxy = 10000;
                                        stepDispTemp.MaxAF = -1e20;
                                        stepDispTemp.MinAF = 1e20;
                                        stepDispTemp.MaxVz = -1e20;
                                        stepDispTemp.MinVz = 1e20;
                                        stepDispTemp.MinVy = 1e20;
                                        stepDispTemp.MaxVy = -1e20;
                                        stepDispTemp.MinBMMz = 1e20;
                                        stepDispTemp.MaxBMMz = -1e20;
                                        stepDispTemp.MinBMMy = 1e20;
                                        stepDispTemp.MaxBMMy = -1e20;
                                        stepDispTemp.MinBMMw = 1e20;
                                        stepDispTemp.MaxBMMw = -1e20;
                                        stepDispTemp.MaxAS = -1e20;
                                        stepDispTemp.MinAS = 1e20;
                                        stepDispTemp.MaxBS = -1e20;
                                        stepDispTemp.MinBS = 1e20;
                                        stepDispTemp.MaxBSy = -1e20;
                                        stepDispTemp.MinBSy = 1e20;
                                        stepDispTemp.MaxBSz = -1e20;
                                        stepDispTemp.MinBSz = 1e20;
                                        stepDispTemp.MinEpsX = 1e20;
                                        stepDispTemp.MaxEpsX = -1e20;
                                        stepDispTemp.MinEpsY = 1e20;
                                        stepDispTemp.MaxEpsY = -1e20;
                                        stepDispTemp.MinEpsXY = 1e20;
                                        stepDispTemp.MaxEpsXY = -1e20;
                                        stepDispTemp.MinRebarsSA = 1e20;
                                        stepDispTemp.MaxRebarsSA = -1e20;
                                        stepDispTemp.MinSigmaX = 1e20;
                                        stepDispTemp.MaxSigmaX = -1e20;
                                        stepDispTemp.MinSigmaY = 1e20;
                                        stepDispTemp.MaxSigmaY = -1e20;
                                        stepDispTemp.MinSigmaXY = 1e20;
                                        stepDispTemp.MaxSigmaXY = -1e20;
                                        stepDispTemp.MinRebarsSE = 1e20;
                                        stepDispTemp.MaxRebarsSE = -1e20;
                                        stepDispTemp.MinTractD = 1e20;
                                        stepDispTemp.MaxTractD = -1e20;
                                        stepDispTemp.MinCompD = 1e20;
                                        stepDispTemp.MaxCompD = -1e20;
                                        stepDispTemp.MinApSA = 1e20;
                                        stepDispTemp.MaxApSA = -1e20;
                                        insideReaderE.Close();
                                        // Each optional block leaves the step reader on its own
                                        // end tag. The first ReadEndElement consumes the ND
                                        // container's end tag, and later passes consume the
                                        // previous block's end tag. The loop stops at the first
                                        // node that is not a start element, normally the end of
                                        // STEP.
                                        while (true)
                                        {
                                            subreaderSTEP.ReadEndElement();
                                            if (!subreaderSTEP.IsStartElement())
                                            {
                                                break;
                                            }
                                            switch (subreaderSTEP.Name)
                                            {
                                                case "VELOCITY":
                                                    // The flag is set only when the version compared at
                                                    // or after "2024". Older files still have their
                                                    // vectors read but leave HasDefVectors untouched.
                                                    if (compaVersion >= 0) HasDefVectors = true;
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    stepDispTemp.DeformVectsV = new Dictionary<int, DeformVect>();
                                                    insideReaderE.ReadToFollowing("V");
                                                    while (insideReaderE.IsStartElement())
                                                    {
                                                        var vel = new DeformVect();
                                                        // Each V line is a 1-based node number followed by
                                                        // three components in 3D or two in 2D, where Z is
                                                        // set to 0. Keys are 0-based, and a repeated node
                                                        // replaces the earlier vector.
                                                        string[] loadV = Helper.SplitArg(insideReaderE.ReadElementContentAsString());
                                                        var num = Int32.Parse(loadV[0], System.Globalization.NumberStyles.Any,
                                                            System.Globalization.CultureInfo.InvariantCulture) - 1;
                                                        if (NDim == 3)
                                                        {
                                                            vel.X = double.Parse(loadV[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            vel.Y = double.Parse(loadV[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            vel.Z = double.Parse(loadV[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        }
                                                        else if (NDim == 2)
                                                        {
                                                            vel.X = double.Parse(loadV[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            vel.Y = double.Parse(loadV[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            vel.Z = 0.0;
                                                        }
                                                        if (stepDispTemp.DeformVectsV != null && !stepDispTemp.DeformVectsV.ContainsKey(num))
                                                            stepDispTemp.DeformVectsV.Add(num, vel);
                                                        else
                                                            stepDispTemp.DeformVectsV[num] = vel;
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "ACCELERATION":
                                                    if (compaVersion >= 0) HasDefVectors = true;
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    stepDispTemp.DeformVectsA = new Dictionary<int, DeformVect>();
                                                    insideReaderE.ReadToFollowing("A");
                                                    while (insideReaderE.IsStartElement())
                                                    {
                                                        var acc = new DeformVect();
                                                        // The ACCELERATION block has the same line layout
                                                        // and key rules as VELOCITY, starting at the first A
                                                        // element.
                                                        string[] accV = Helper.SplitArg(insideReaderE.ReadElementContentAsString());
                                                        var num = Int32.Parse(accV[0], System.Globalization.NumberStyles.Any,
                                                            System.Globalization.CultureInfo.InvariantCulture) - 1;
                                                        if (NDim == 3)
                                                        {
                                                            acc.X = double.Parse(accV[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            acc.Y = double.Parse(accV[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            acc.Z = double.Parse(accV[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                        }
                                                        else if (NDim == 2)
                                                        {
                                                            acc.X = double.Parse(accV[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            acc.Y = double.Parse(accV[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                                            acc.Z = 0.0;
                                                        }
                                                        if (stepDispTemp.DeformVectsA != null && !stepDispTemp.DeformVectsA.ContainsKey(num))
                                                            stepDispTemp.DeformVectsA.Add(num, acc);
                                                        else
                                                            stepDispTemp.DeformVectsA[num] = acc;
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "MNV":
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    HaveMnvinBeams = true;
                                                    // The array has one row per beam and one column per
                                                    // integration point. Each beam is a BM element
                                                    // containing one GS block per point, read in point
                                                    // order.
                                                    stepDispTemp.MNVForcesInBeams = new MNVForcesInBeam[NbBeams, NIntegrationPoints];
                                                    for (c = 0; c < NbBeams; c++)
                                                    {
                                                        insideReaderE.ReadToFollowing("BM");
                                                        var beamReader = insideReaderE.ReadSubtree();
                                                        for (int gp = 0; gp < NIntegrationPoints; gp++)
                                                        {
                                                            var beamIntPointIndex = gp;
                                                            beamReader.ReadToFollowing("GS");
                                                            var insideReaderF = beamReader.ReadSubtree();
                                                            // ReadStartElement enters GS so the loop sees its
                                                            // children. Unrecognised children are skipped whole,
                                                            // descendants included.
                                                            insideReaderF.ReadStartElement();
                                                            while (!insideReaderF.EOF)
                                                            {
                                                                if (insideReaderF.IsStartElement())
                                                                {
                                                                    switch (insideReaderF.Name)
                                                                    {
                                                                        case "GS":
                                                                            break;
                                                                        case "N":
                                                                            // Each recognised force is stored and folded into
                                                                            // the step's running minimum and maximum. Mr2 is
                                                                            // stored without tracking.
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].AxialForce = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].AxialForce < stepDispTemp.MinAF)
                                                                                stepDispTemp.MinAF = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].AxialForce;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].AxialForce > stepDispTemp.MaxAF)
                                                                                stepDispTemp.MaxAF = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].AxialForce;
                                                                            break;
                                                                        case "My":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMy = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMy < stepDispTemp.MinBMMy)
                                                                                stepDispTemp.MinBMMy = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMy;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMy > stepDispTemp.MaxBMMy)
                                                                                stepDispTemp.MaxBMMy = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMy;
                                                                            break;
                                                                        case "Mz":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMz = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMz < stepDispTemp.MinBMMz)
                                                                                stepDispTemp.MinBMMz = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMz;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMz > stepDispTemp.MaxBMMz)
                                                                                stepDispTemp.MaxBMMz = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].BendingMomentMz;
                                                                            break;
                                                                        case "Mw":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].WarpingMomentMw = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].WarpingMomentMw < stepDispTemp.MinBMMw)
                                                                                stepDispTemp.MinBMMw = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].WarpingMomentMw;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].WarpingMomentMw > stepDispTemp.MaxBMMw)
                                                                                stepDispTemp.MaxBMMw = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].WarpingMomentMw;
                                                                            break;
                                                                        case "Mr2":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].RadialMomentMr2 = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        case "Vy":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVy = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVy < stepDispTemp.MinVy)
                                                                                stepDispTemp.MinVy = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVy;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVy > stepDispTemp.MaxVy)
                                                                                stepDispTemp.MaxVy = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVy;
                                                                            break;
                                                                        case "Vz":
                                                                            stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVz = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVz < stepDispTemp.MinVz)
                                                                                stepDispTemp.MinVz = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVz;
                                                                            if (stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVz > stepDispTemp.MaxVz)
                                                                                stepDispTemp.MaxVz = stepDispTemp.MNVForcesInBeams[c, beamIntPointIndex].ShearForceVz;
                                                                            break;
                                                                        default:
                                                                            insideReaderF.Skip();
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    insideReaderF.Read();
                                                                }
                                                            }
                                                            insideReaderF.Close();
                                                        }
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "EA_EI":
                                                    HaveEIinBeams = true;
                                                    stepDispTemp.EIinBeams = new EIinBeam[NbBeams, NIntegrationPoints];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    // The children form one flat list of NbBeams ×
                                                    // NIntegrationPoints entries in beam-major order;
                                                    // with 2 points, the third child belongs to beam 1,
                                                    // point 0. Once the children run out, the remaining
                                                    // entries keep their defaults.
                                                    insideReaderE.ReadStartElement();
                                                    for (c = 0; c < NbBeams; c++)
                                                    {
                                                        for (int gp = 0; gp < NIntegrationPoints; gp++)
                                                        {
                                                            var beamIntPointIndex = gp;
                                                            if (!insideReaderE.EOF && insideReaderE.IsStartElement())
                                                            {
                                                                var data = Helper.SplitArg(insideReaderE.ReadElementContentAsString());
                                                                stepDispTemp.EIinBeams[c, beamIntPointIndex].AxialStiffness = double.Parse(data[0]
                                                                    , System.Globalization.NumberStyles.Any
                                                                    , System.Globalization.CultureInfo.InvariantCulture);
                                                                if (stepDispTemp.EIinBeams[c, beamIntPointIndex].AxialStiffness < stepDispTemp.MinAS)
                                                                    stepDispTemp.MinAS = stepDispTemp.EIinBeams[c, beamIntPointIndex].AxialStiffness;
                                                                if (stepDispTemp.EIinBeams[c, beamIntPointIndex].AxialStiffness > stepDispTemp.MaxAS)
                                                                    stepDispTemp.MaxAS = stepDispTemp.EIinBeams[c, beamIntPointIndex].AxialStiffness;
                                                                // In 2D each entry is axial stiffness and one
                                                                // bending stiffness. In 3D the bending stiffnesses
                                                                // about y and z follow the axial value.
                                                                if (NDim == 2)
                                                                {
                                                                    stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffness = double.Parse(data[1]
                                                                        , System.Globalization.NumberStyles.Any
                                                                        , System.Globalization.CultureInfo.InvariantCulture);
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffness < stepDispTemp.MinBS)
                                                                    {
                                                                        stepDispTemp.MinBS = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffness;
                                                                    }
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffness > stepDispTemp.MaxBS)
                                                                        stepDispTemp.MaxBS = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffness;
                                                                }
                                                                else
                                                                {
                                                                    stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessY = double.Parse(data[1]
                                                                        , System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessY < stepDispTemp.MinBSy)
                                                                        stepDispTemp.MinBSy = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessY;
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessY > stepDispTemp.MaxBSy)
                                                                        stepDispTemp.MaxBSy = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessY;
                                                                    stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessZ = double.Parse(data[2]
                                                                        , System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessZ < stepDispTemp.MinBSz)
                                                                        stepDispTemp.MinBSz = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessZ;
                                                                    if (stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessZ > stepDispTemp.MaxBSz)
                                                                        stepDispTemp.MaxBSz = stepDispTemp.EIinBeams[c, beamIntPointIndex].BendingStiffnessZ;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "DSHELL":
                                                    HaveSSDinShells = true;
                                                    // Four through-thickness result points per shell.
                                                    // The NSH loop fills only the shells present in the
                                                    // block.
                                                    stepDispTemp.NGSSDInShells = new NGSSDInShell[NbShells, 4];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    while (insideReaderE.ReadToFollowing("NSH"))
                                                    {
                                                        int nshNum = insideReaderE.ReadElementContentAsInt() - 1;
                                                        for (int gp = 0; gp < 4; gp++)
                                                        {
                                                            var insideInsideReader = insideReaderE.ReadSubtree();
                                                            insideInsideReader.ReadToFollowing("NGA");
                                                            // NGA is the 1-based point number and chooses the
                                                            // column, so the stored position follows NGA rather
                                                            // than the order of the four blocks.
                                                            var intPointIndex = insideInsideReader.ReadElementContentAsInt() - 1;
                                                            var nGSSD = new NGSSDInShell();
                                                            // Accumulators start at zero. Because the minima and
                                                            // maxima also start at zero, they always include 0:
                                                            // EpsX values of 1e-3 and 3e-3 give EpsXMin 0 and
                                                            // EpsXMax 3e-3.
                                                            nGSSD.EpsXMean = 0;
                                                            nGSSD.EpsXMin = 0;
                                                            nGSSD.EpsXMax = 0;
                                                            nGSSD.EpsYMean = 0;
                                                            nGSSD.EpsYMax = 0;
                                                            nGSSD.EpsYMin = 0;
                                                            nGSSD.EpsXYMean = 0;
                                                            nGSSD.EpsXYMax = 0;
                                                            nGSSD.EpsXYMin = 0;
                                                            nGSSD.SigmaXMean = 0;
                                                            nGSSD.SigmaXMax = 0;
                                                            nGSSD.SigmaXMin = 0;
                                                            nGSSD.SigmaYMean = 0;
                                                            nGSSD.SigmaYMax = 0;
                                                            nGSSD.SigmaYMin = 0;
                                                            nGSSD.SigmaXYMean = 0;
                                                            nGSSD.SigmaXYMax = 0;
                                                            nGSSD.SigmaXYMin = 0;
                                                            nGSSD.TractDMean = 0;
                                                            nGSSD.TractDMax = 0;
                                                            nGSSD.CompDMean = 0;
                                                            nGSSD.CompDMax = 0;
                                                            nGSSD.APSMean = 0;
                                                            nGSSD.APSMax = 0;
                                                            nGSSD.RebarsSAMean = 0;
                                                            nGSSD.RebarsSAMax = 0;
                                                            nGSSD.RebarsSAMin = 0;
                                                            nGSSD.RebarsSEMean = 0;
                                                            nGSSD.RebarsSEMax = 0;
                                                            nGSSD.RebarsSEMin = 0;
                                                            if (HaveIntegrationShellGauss)
                                                            {
                                                                // For each thickness point, a STRAIN element holds
                                                                // three strains. The element after it holds the
                                                                // three stresses, and an optional D element holds
                                                                // three damage-type values.
                                                                for (int j = 0; j < NIntegrationPointsShellThickness; j++)
                                                                {
                                                                    insideInsideReader.ReadToFollowing("STRAIN");
                                                                    string[] data = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                    // Means are weighted sums. With 2 points of weight
                                                                    // 0.5, EpsX values of 1e-3 and 3e-3 give (0.5e-3 +
                                                                    // 1.5e-3) = 2e-3 before normalisation.
                                                                    nGSSD.EpsXMean += GaussWeights[j] * double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsXMin = Math.Min(nGSSD.EpsXMin, double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXMax = Math.Max(nGSSD.EpsXMax, double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsYMean += GaussWeights[j] * double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsYMin = Math.Min(nGSSD.EpsYMin, double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsYMax = Math.Max(nGSSD.EpsYMax, double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXYMean += GaussWeights[j] * double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsXYMin = Math.Min(nGSSD.EpsXYMin, double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXYMax = Math.Max(nGSSD.EpsXYMax, double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));

                                                                    string[] data1 = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                    nGSSD.SigmaXMean += GaussWeights[j] * double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaXMin = Math.Min(0, Math.Min(nGSSD.SigmaXMin, double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));
                                                                    nGSSD.SigmaXMax = Math.Max(nGSSD.SigmaXMax, double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaYMean += GaussWeights[j] * double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaYMin = Math.Min(nGSSD.SigmaYMin, double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaYMax = Math.Max(nGSSD.SigmaYMax, double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaXYMean += GaussWeights[j] * double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaXYMin = Math.Min(0, Math.Min(nGSSD.SigmaXYMin, double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));
                                                                    nGSSD.SigmaXYMax = Math.Max(0, Math.Max(nGSSD.SigmaXYMax, double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));

                                                                    // D is read only when it directly follows the stress
                                                                    // element. Its three values feed the TractD, CompD
                                                                    // and APS sums and maxima.
                                                                    if (insideInsideReader.Name == "D")
                                                                    {
                                                                        string[] data2 = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                        nGSSD.TractDMean += GaussWeights[j] * double.Parse(data2[0], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.TractDMax = Math.Max(nGSSD.TractDMax, double.Parse(data2[0], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                        nGSSD.CompDMean += GaussWeights[j] * double.Parse(data2[1], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.CompDMax = Math.Max(nGSSD.CompDMax, double.Parse(data2[1], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                        nGSSD.APSMean += GaussWeights[j] * double.Parse(data2[2], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.APSMax = Math.Max(nGSSD.APSMax, double.Parse(data2[2], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                    }
                                                                }
                                                                // Each sum is divided by the total weight. For the
                                                                // tabulated sets the total is about 1, so the means
                                                                // are the weighted sums.
                                                                nGSSD.EpsXMean /= GaussWeights.Sum(); nGSSD.EpsYMean /= GaussWeights.Sum();
                                                                nGSSD.EpsXYMean /= GaussWeights.Sum(); nGSSD.SigmaXMean /= GaussWeights.Sum();
                                                                nGSSD.SigmaYMean /= GaussWeights.Sum(); nGSSD.SigmaXYMean /= GaussWeights.Sum();
                                                                nGSSD.TractDMean /= GaussWeights.Sum(); nGSSD.CompDMean /= GaussWeights.Sum();
                                                                nGSSD.APSMean /= GaussWeights.Sum();
                                                            }
                                                            else
                                                            {
                                                                // Without Gauss points, layers come from
                                                                // NRSHELLTHICK for this shell's section, and each
                                                                // layer thickness is the weight. With layers of 0.1
                                                                // and 0.3 and EpsX of 1e-3 and 2e-3, the sum is 1e-4
                                                                // + 6e-4 = 7e-4, divided by 0.4 gives 1.75e-3. With
                                                                // zero layers, the sums and the height are both 0,
                                                                // giving NaN means.
                                                                var nsh_s = Shells[nshNum].Section;
                                                                var nthick = SHSTNThick[nsh_s];
                                                                double cumulativeHeight = 0;
                                                                for (int j = 0; j < nthick; j++)
                                                                {
                                                                    insideInsideReader.ReadToFollowing("STRAIN");
                                                                    string[] data = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                    nGSSD.EpsXMean += SHSTThicks[nsh_s][j] * double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsXMin = Math.Min(nGSSD.EpsXMin, double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXMax = Math.Max(nGSSD.EpsXMax, double.Parse(data[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsYMean += SHSTThicks[nsh_s][j] * double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsYMin = Math.Min(nGSSD.EpsYMin, double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsYMax = Math.Max(nGSSD.EpsYMax, double.Parse(data[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXYMean += SHSTThicks[nsh_s][j] * double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.EpsXYMin = Math.Min(nGSSD.EpsXYMin, double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.EpsXYMax = Math.Max(nGSSD.EpsXYMax, double.Parse(data[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    string[] data1 = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                    nGSSD.SigmaXMean += SHSTThicks[nsh_s][j] * double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaXMin = Math.Min(0, Math.Min(nGSSD.SigmaXMin, double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));
                                                                    nGSSD.SigmaXMax = Math.Max(nGSSD.SigmaXMax, double.Parse(data1[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaYMean += SHSTThicks[nsh_s][j] * double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaYMin = Math.Min(nGSSD.SigmaYMin, double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaYMax = Math.Max(nGSSD.SigmaYMax, double.Parse(data1[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.SigmaXYMean += SHSTThicks[nsh_s][j] * double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.SigmaXYMin = Math.Min(0, Math.Min(nGSSD.SigmaXYMin, double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));
                                                                    nGSSD.SigmaXYMax = Math.Max(0, Math.Max(nGSSD.SigmaXYMax, double.Parse(data1[2], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture)));
                                                                    if (insideInsideReader.Name == "D")
                                                                    {
                                                                        string[] data2 = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                        nGSSD.TractDMean += SHSTThicks[nsh_s][j] * double.Parse(data2[0], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.TractDMax = Math.Max(nGSSD.TractDMax, double.Parse(data2[0], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                        nGSSD.CompDMean += SHSTThicks[nsh_s][j] * double.Parse(data2[1], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.CompDMax = Math.Max(nGSSD.CompDMax, double.Parse(data2[1], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                        nGSSD.APSMean += SHSTThicks[nsh_s][j] * double.Parse(data2[2], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture);
                                                                        nGSSD.APSMax = Math.Max(nGSSD.APSMax, double.Parse(data2[2], System.Globalization.NumberStyles.Any,
                                                                            System.Globalization.CultureInfo.InvariantCulture));
                                                                    }
                                                                    cumulativeHeight += SHSTThicks[nsh_s][j];
                                                                }
                                                                nGSSD.EpsXMean /= cumulativeHeight;
                                                                nGSSD.EpsYMean /= cumulativeHeight;
                                                                nGSSD.EpsXYMean /= cumulativeHeight;
                                                                nGSSD.SigmaXMean /= cumulativeHeight;
                                                                nGSSD.SigmaYMean /= cumulativeHeight;
                                                                nGSSD.SigmaXYMean /= cumulativeHeight;
                                                                nGSSD.TractDMean /= cumulativeHeight;
                                                                nGSSD.CompDMean /= cumulativeHeight;
                                                                nGSSD.APSMean /= cumulativeHeight;
                                                            }
                                                            // Step-wide extremes take each point's minima and
                                                            // maxima. For TractD, CompD and APS, both the mean
                                                            // and the maximum feed the step range.
                                                            if (nGSSD.EpsXMin < stepDispTemp.MinEpsX) stepDispTemp.MinEpsX = nGSSD.EpsXMin;
                                                            if (nGSSD.EpsXMax > stepDispTemp.MaxEpsX) stepDispTemp.MaxEpsX = nGSSD.EpsXMax;
                                                            if (nGSSD.EpsYMin < stepDispTemp.MinEpsY) stepDispTemp.MinEpsY = nGSSD.EpsYMin;
                                                            if (nGSSD.EpsYMax > stepDispTemp.MaxEpsY) stepDispTemp.MaxEpsY = nGSSD.EpsYMax;
                                                            if (nGSSD.EpsXYMin < stepDispTemp.MinEpsXY) stepDispTemp.MinEpsXY = nGSSD.EpsXYMin;
                                                            if (nGSSD.EpsXYMax > stepDispTemp.MaxEpsXY) stepDispTemp.MaxEpsXY = nGSSD.EpsXYMax;
                                                            if (nGSSD.SigmaXMin < stepDispTemp.MinSigmaX) stepDispTemp.MinSigmaX = nGSSD.SigmaXMin;
                                                            if (nGSSD.SigmaXMax > stepDispTemp.MaxSigmaX) stepDispTemp.MaxSigmaX = nGSSD.SigmaXMax;
                                                            if (nGSSD.SigmaYMin < stepDispTemp.MinSigmaY) stepDispTemp.MinSigmaY = nGSSD.SigmaYMin;
                                                            if (nGSSD.SigmaYMax > stepDispTemp.MaxSigmaY) stepDispTemp.MaxSigmaY = nGSSD.SigmaYMax;
                                                            if (nGSSD.SigmaXYMin < stepDispTemp.MinSigmaXY) stepDispTemp.MinSigmaXY = nGSSD.SigmaXYMin;
                                                            if (nGSSD.SigmaXYMax > stepDispTemp.MaxSigmaXY) stepDispTemp.MaxSigmaXY = nGSSD.SigmaXYMax;
                                                            if (nGSSD.TractDMean < stepDispTemp.MinTractD) stepDispTemp.MinTractD = nGSSD.TractDMean;
                                                            if (nGSSD.TractDMean > stepDispTemp.MaxTractD) stepDispTemp.MaxTractD = nGSSD.TractDMean;
                                                            if (nGSSD.TractDMax < stepDispTemp.MinTractD) stepDispTemp.MinTractD = nGSSD.TractDMax;
                                                            if (nGSSD.TractDMax > stepDispTemp.MaxTractD) stepDispTemp.MaxTractD = nGSSD.TractDMax;
                                                            if (nGSSD.CompDMean < stepDispTemp.MinCompD) stepDispTemp.MinCompD = nGSSD.CompDMean;
                                                            if (nGSSD.CompDMean > stepDispTemp.MaxCompD) stepDispTemp.MaxCompD = nGSSD.CompDMean;
                                                            if (nGSSD.CompDMax < stepDispTemp.MinCompD) stepDispTemp.MinCompD = nGSSD.CompDMax;
                                                            if (nGSSD.CompDMax > stepDispTemp.MaxCompD) stepDispTemp.MaxCompD = nGSSD.CompDMax;
                                                            if (nGSSD.APSMean < stepDispTemp.MinApSA) stepDispTemp.MinApSA = nGSSD.APSMean;
                                                            if (nGSSD.APSMean > stepDispTemp.MaxApSA) stepDispTemp.MaxApSA = nGSSD.APSMean;
                                                            if (nGSSD.APSMax < stepDispTemp.MinApSA) stepDispTemp.MinApSA = nGSSD.APSMax;
                                                            if (nGSSD.APSMax > stepDispTemp.MaxApSA) stepDispTemp.MaxApSA = nGSSD.APSMax;
                                                            // Rebar results are looked for only in this point's
                                                            // subtree. Read moves onto the first child, and each
                                                            // bar is then a number element followed by an "SA
                                                            // SE" data element.
                                                            if (insideInsideReader.ReadToFollowing("BARS"))
                                                            {
                                                                HaveRebars = true;
                                                                insideInsideReader.Read();
                                                                var count = 0;
                                                                while (insideInsideReader.IsStartElement())
                                                                {
                                                                    var rebarNum = insideInsideReader.ReadElementContentAsInt();
                                                                    var adata = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                                    nGSSD.RebarsSAMean += Double.Parse(adata[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.RebarsSAMin = Math.Min(nGSSD.RebarsSAMin, Double.Parse(adata[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.RebarsSAMax = Math.Max(nGSSD.RebarsSAMax, Double.Parse(adata[0], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.RebarsSEMean += Double.Parse(adata[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                                                    nGSSD.RebarsSEMax = Math.Max(nGSSD.RebarsSEMax, Double.Parse(adata[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    nGSSD.RebarsSEMin = Math.Min(nGSSD.RebarsSEMin, Double.Parse(adata[1], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture));
                                                                    count++;
                                                                }
                                                                // Rebar means are plain averages over the bars read:
                                                                // SA values of 100 and 300 give a mean of 200. With
                                                                // no bars, the sums stay 0.
                                                                if (count > 0)
                                                                {
                                                                    nGSSD.RebarsSAMean /= count;
                                                                    nGSSD.RebarsSEMean /= count;
                                                                }
                                                                if (nGSSD.RebarsSAMin < stepDispTemp.MinRebarsSA)
                                                                    stepDispTemp.MinRebarsSA = nGSSD.RebarsSAMin;
                                                                if (nGSSD.RebarsSAMax > stepDispTemp.MaxRebarsSA)
                                                                    stepDispTemp.MaxRebarsSA = nGSSD.RebarsSAMax;
                                                                if (nGSSD.RebarsSEMin < stepDispTemp.MinRebarsSE)
                                                                    stepDispTemp.MinRebarsSE = nGSSD.RebarsSEMin;
                                                                if (nGSSD.RebarsSEMax > stepDispTemp.MaxRebarsSE)
                                                                    stepDispTemp.MaxRebarsSE = nGSSD.RebarsSEMax;
                                                            }
                                                            // Stored under the 0-based shell number and the
                                                            // point given by NGA.
                                                            stepDispTemp.NGSSDInShells[nshNum, intPointIndex] = nGSSD;
                                                            insideInsideReader.Close();
                                                            // After each of the first three point blocks, the
                                                            // reader moves to the next AREA element, where the
                                                            // next point's subtree starts. After the fourth, the
                                                            // NSH search continues from there.
                                                            if (gp < 3) insideReaderE.ReadToFollowing("AREA");
                                                        }
                                                    }
                                                    insideReaderE.Close();
                                                    break;

                                                case "NXSH":
                                                    HavePrnnxShell = true;
                                                    // For every shell, four NG blocks are read in file
                                                    // order and the point index is taken from their
                                                    // position, unlike DSHELL, which uses NGA.
                                                    stepDispTemp.MembraneForcesInShells = new MembraneForcesInShell[NbShells, 4];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    for (c = 0; c < NbShells; c++)
                                                    {
                                                        for (int gp = 0; gp < 4; gp++)
                                                        {
                                                            var NGNumber = gp;
                                                            insideReaderE.ReadToFollowing("NG");
                                                            var insideReaderF = insideReaderE.ReadSubtree();
                                                            insideReaderF.ReadStartElement();
                                                            while (!insideReaderF.EOF)
                                                            {
                                                                if (insideReaderF.IsStartElement())
                                                                {
                                                                    switch (insideReaderF.Name)
                                                                    {
                                                                        case "NG":
                                                                            break;
                                                                        case "Nx":
                                                                            // Nx, Ny and Nxy update the step range, whose
                                                                            // starting bounds were ±10000. N1, N2 and the angle
                                                                            // A are stored without tracking.
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].Nx = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Nx < stepDispTemp.MinNx)
                                                                                stepDispTemp.MinNx = stepDispTemp.MembraneForcesInShells[c, NGNumber].Nx;
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Nx > stepDispTemp.MaxNx)
                                                                                stepDispTemp.MaxNx = stepDispTemp.MembraneForcesInShells[c, NGNumber].Nx;
                                                                            break;
                                                                        case "Ny":
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].Ny = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Ny < stepDispTemp.MinNy)
                                                                                stepDispTemp.MinNy = stepDispTemp.MembraneForcesInShells[c, NGNumber].Ny;
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Ny > stepDispTemp.MaxNy)
                                                                                stepDispTemp.MaxNy = stepDispTemp.MembraneForcesInShells[c, NGNumber].Ny;
                                                                            break;
                                                                        case "Nxy":
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].Nxy = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Nxy < stepDispTemp.MinNxy)
                                                                                stepDispTemp.MinNxy = stepDispTemp.MembraneForcesInShells[c, NGNumber].Nxy;
                                                                            if (stepDispTemp.MembraneForcesInShells[c, NGNumber].Nxy > stepDispTemp.MaxNxy)
                                                                                stepDispTemp.MaxNxy = stepDispTemp.MembraneForcesInShells[c, NGNumber].Nxy;
                                                                            break;
                                                                        case "N1":
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].N1 = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        case "N2":
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].N2 = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        case "A":
                                                                            stepDispTemp.MembraneForcesInShells[c, NGNumber].Alpha = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        default:
                                                                            insideReaderF.Skip();
                                                                            break;
                                                                    }
                                                                }
                                                                else insideReaderF.Read();
                                                            }
                                                            insideReaderF.Close();
                                                        }
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "MXSH":
                                                    HavePrnmxShell = true;
                                                    // Bending results follow the same NG layout as NXSH,
                                                    // with Mx, My and Mxy feeding their step ranges.
                                                    stepDispTemp.BendingForcesInShells = new BendingForcesInShell[NbShells, 4];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    for (c = 0; c < NbShells; c++)
                                                    {
                                                        for (int gp = 0; gp < 4; gp++)
                                                        {
                                                            var NGNumber = gp;
                                                            insideReaderE.ReadToFollowing("NG");
                                                            var insideReaderF = insideReaderE.ReadSubtree();
                                                            insideReaderF.ReadStartElement();
                                                            while (!insideReaderF.EOF)
                                                            {
                                                                if (insideReaderF.IsStartElement())
                                                                {
                                                                    switch (insideReaderF.Name)
                                                                    {
                                                                        case "NG":
                                                                            break;
                                                                        case "Mx":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].Mx = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].Mx < stepDispTemp.MinMx)
                                                                                stepDispTemp.MinMx = stepDispTemp.BendingForcesInShells[c, NGNumber].Mx;
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].Mx > stepDispTemp.MaxMx)
                                                                                stepDispTemp.MaxMx = stepDispTemp.BendingForcesInShells[c, NGNumber].Mx;
                                                                            break;
                                                                        case "My":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].My = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].My < stepDispTemp.MinMy)
                                                                                stepDispTemp.MinMy = stepDispTemp.BendingForcesInShells[c, NGNumber].My;
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].My > stepDispTemp.MaxMy)
                                                                                stepDispTemp.MaxMy = stepDispTemp.BendingForcesInShells[c, NGNumber].My;
                                                                            break;
                                                                        case "Mxy":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].Mxy = insideReaderF.ReadElementContentAsDouble();
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].Mxy < stepDispTemp.MinMxy)
                                                                                stepDispTemp.MinMxy = stepDispTemp.BendingForcesInShells[c, NGNumber].Mxy;
                                                                            if (stepDispTemp.BendingForcesInShells[c, NGNumber].Mxy > stepDispTemp.MaxMxy)
                                                                                stepDispTemp.MaxMxy = stepDispTemp.BendingForcesInShells[c, NGNumber].Mxy;
                                                                            break;
                                                                        case "M1":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].M1 = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        case "M2":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].M2 = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        case "A":
                                                                            stepDispTemp.BendingForcesInShells[c, NGNumber].Alpha = insideReaderF.ReadElementContentAsDouble();
                                                                            break;
                                                                        default:
                                                                            insideReaderF.Skip();
                                                                            break;
                                                                    }
                                                                }
                                                                else insideReaderF.Read();
                                                            }
                                                            insideReaderF.Close();
                                                        }
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "NinTR":
                                                    HaveNinTrusses = true;
                                                    // NbTrusses axial values are read as consecutive
                                                    // elements starting at the first N, in truss order.
                                                    stepDispTemp.NInTrusses = new double[NbTrusses];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.ReadToFollowing("N");
                                                    for (c = 0; c < NbTrusses; c++)
                                                    {
                                                        stepDispTemp.NInTrusses[c] = insideReaderE.ReadElementContentAsDouble();
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "N_SPRINGS":
                                                    HaveNinSprings = true;
                                                    // Values alternate per spring: the first N is spring
                                                    // 0's soil value, the second its pressure value,
                                                    // then spring 1, and so on.
                                                    stepDispTemp.SoilNx = new double[NbSprings];
                                                    stepDispTemp.PressNx = new double[NbSprings];
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.ReadToFollowing("N");
                                                    for (c = 0; c < NbSprings; c++)
                                                    {
                                                        stepDispTemp.SoilNx[c] = insideReaderE.ReadElementContentAsDouble();
                                                        stepDispTemp.PressNx[c] = insideReaderE.ReadElementContentAsDouble();
                                                    }
                                                    break;
                                                case "HYDROPRESSURES":
                                                    HaveNHyLoads = true;
                                                    // For each of the NHyLoads groups, an NHY block
                                                    // lists BM lines of a 1-based beam number and two
                                                    // loads. A repeated beam replaces the earlier entry.
                                                    stepDispTemp.HyLoadsInBeams = new Dictionary<int, HyLoadsInBeam>();
                                                    HyLoadsInBeam hyStepLoad = new HyLoadsInBeam();
                                                    for (int i1 = 0; i1 < NHyLoads; i1++)
                                                    {
                                                        insideReaderE = subreaderSTEP.ReadSubtree();
                                                        insideReaderE.ReadToFollowing("NHY");
                                                        var insideInsideReader = insideReaderE.ReadSubtree();
                                                        insideInsideReader.ReadToFollowing("BM");
                                                        while (insideInsideReader.IsStartElement())
                                                        {
                                                            string[] hyData = Helper.SplitArg(insideInsideReader.ReadElementContentAsString());
                                                            int hyBeamNum = int.Parse(hyData[0], System.Globalization.NumberStyles.Any,
                                                                System.Globalization.CultureInfo.InvariantCulture) - 1;
                                                            hyStepLoad.Load1 = double.Parse(hyData[1], System.Globalization.NumberStyles.Any,
                                                                System.Globalization.CultureInfo.InvariantCulture);
                                                            hyStepLoad.Load2 = double.Parse(hyData[2], System.Globalization.NumberStyles.Any,
                                                                System.Globalization.CultureInfo.InvariantCulture);
                                                            if (stepDispTemp.HyLoadsInBeams != null && !stepDispTemp.HyLoadsInBeams.ContainsKey(hyBeamNum))
                                                                stepDispTemp.HyLoadsInBeams.Add(hyBeamNum, hyStepLoad);
                                                            else
                                                                stepDispTemp.HyLoadsInBeams[hyBeamNum] = hyStepLoad;
                                                        }
                                                        insideInsideReader.Close();
                                                        insideReaderE.ReadEndElement();
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "REACTIONS":
                                                    HaveReactions = true;
                                                    // The first Read moves onto the REACTIONS element
                                                    // and the second onto its first child. Each reaction
                                                    // is then a 1-based node number, a count and that
                                                    // many values. Add is used, so a node listed twice
                                                    // throws ArgumentException, which only the outer
                                                    // handler catches.
                                                    stepDispTemp.ReactionsFromNode = new Dictionary<int, List<double>>(NbNodes);
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.Read(); insideReaderE.Read();
                                                    while (insideReaderE.IsStartElement())
                                                    {
                                                        var nodeNr = insideReaderE.ReadElementContentAsInt() - 1;
                                                        var reaction = new List<double>(NDofMax);
                                                        var rSize = insideReaderE.ReadElementContentAsInt();
                                                        for (int i1 = 0; i1 < rSize; i1++)
                                                            reaction.Add(insideReaderE.ReadElementContentAsDouble());
                                                        stepDispTemp.ReactionsFromNode.Add(nodeNr, reaction);
                                                    }
                                                    insideReaderE.Close();
                                                    break;
                                                case "StressBM":
                                                    HaveStressesInBeam = true;
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.Read(); insideReaderE.Read();
                                                    // The block gives an element number, a point number
                                                    // and a fibre count, followed by the fibre values
                                                    // after the first S.
                                                    int elementNo = insideReaderE.ReadElementContentAsInt();
                                                    int pointNo = insideReaderE.ReadElementContentAsInt();
                                                    int fiberCount = insideReaderE.ReadElementContentAsInt();
                                                    var insideInsideReader6 = insideReaderE.ReadSubtree();
                                                    var values = new List<double>(fiberCount);
                                                    try
                                                    {
                                                        insideInsideReader6.ReadToFollowing("S");
                                                        for (int i1 = 0; i1 < fiberCount; i1++)
                                                            values.Add(insideInsideReader6.ReadElementContentAsDouble());
                                                        insideInsideReader6.ReadEndElement();
                                                    }
                                                    catch (Exception) { }
                                                    insideInsideReader6.Close();
                                                    // Values are grouped by the beam's section, found
                                                    // through the 1-based element number. Within a
                                                    // section, they are keyed by the pair (element,
                                                    // point) exactly as read, which is 1-based.
                                                    var sectionNoBeams = Beams[elementNo - 1].Section;
                                                    if (!stepDispTemp.stressesInBeamSections.ValuesInBeamsPerSection.ContainsKey(sectionNoBeams))
                                                        stepDispTemp.stressesInBeamSections.ValuesInBeamsPerSection.Add(sectionNoBeams, new FiberValuesInBeamElements());
                                                    stepDispTemp.stressesInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionNoBeams, out var elements);
                                                    elements.ValuesInFibers.Add(Tuple.Create(elementNo, pointNo), values);
                                                    insideReaderE.Close();
                                                    break;
                                                case "EpsBM":
                                                    HaveStrainsInBeam = true;
                                                    // Strain fibres use the same layout as StressBM,
                                                    // with the values starting at the first E.
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.Read(); insideReaderE.Read();
                                                    int elementNo1 = insideReaderE.ReadElementContentAsInt();
                                                    int pointNo1 = insideReaderE.ReadElementContentAsInt();
                                                    int fiberCount1 = insideReaderE.ReadElementContentAsInt();
                                                    var insideInsideReader5 = insideReaderE.ReadSubtree();
                                                    var values1 = new List<double>(fiberCount1);
                                                    try
                                                    {
                                                        insideInsideReader5.ReadToFollowing("E");
                                                        for (int i1 = 0; i1 < fiberCount1; i1++)
                                                            values1.Add(insideInsideReader5.ReadElementContentAsDouble());
                                                        insideInsideReader5.ReadEndElement();
                                                    }
                                                    catch (Exception) { }
                                                    insideInsideReader5.Close();
                                                    var sectionNoBeams1 = Beams[elementNo1 - 1].Section;
                                                    if (!stepDispTemp.strainsInBeamSections.ValuesInBeamsPerSection.ContainsKey(sectionNoBeams1))
                                                        stepDispTemp.strainsInBeamSections.ValuesInBeamsPerSection.Add(sectionNoBeams1, new FiberValuesInBeamElements());
                                                    stepDispTemp.strainsInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionNoBeams1, out var elements1);
                                                    elements1.ValuesInFibers.Add(Tuple.Create(elementNo1, pointNo1), values1);
                                                    insideReaderE.Close();
                                                    break;
                                                case "EBM":
                                                    HaveModulusInBeam = true;
                                                    // Modulus fibres use the same layout, also starting
                                                    // at E, and go into modulusInBeamSections.
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.Read(); insideReaderE.Read();
                                                    int elementNo2 = insideReaderE.ReadElementContentAsInt();
                                                    int pointNo2 = insideReaderE.ReadElementContentAsInt();
                                                    int fiberCount2 = insideReaderE.ReadElementContentAsInt();
                                                    var insideInsideReader7 = insideReaderE.ReadSubtree();
                                                    var values2 = new List<double>(fiberCount2);
                                                    try
                                                    {
                                                        insideInsideReader7.ReadToFollowing("E");
                                                        for (int i1 = 0; i1 < fiberCount2; i1++)
                                                            values2.Add(insideInsideReader7.ReadElementContentAsDouble());
                                                        insideInsideReader7.ReadEndElement();
                                                    }
                                                    catch (Exception) { }

                                                    insideInsideReader7.Close();
                                                    var sectionNoBeams2 = Beams[elementNo2 - 1].Section;
                                                    if (!stepDispTemp.modulusInBeamSections.ValuesInBeamsPerSection.ContainsKey(sectionNoBeams2))
                                                        stepDispTemp.modulusInBeamSections.ValuesInBeamsPerSection.Add(sectionNoBeams2, new FiberValuesInBeamElements());
                                                    stepDispTemp.modulusInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionNoBeams2, out var elements2);
                                                    elements2.ValuesInFibers.Add(Tuple.Create(elementNo2, pointNo2), values2);
                                                    insideReaderE.Close();
                                                    break;
                                                default:
                                                    // Unknown result blocks are skipped by opening and
                                                    // closing their subtree, which leaves the reader on
                                                    // their end tag as the loop expects.
                                                    insideReaderE = subreaderSTEP.ReadSubtree();
                                                    insideReaderE.Close();
                                                    break;
                                            }
                                        }
                                        // The axial stiffness range is widened by 10% outward: a
                                        // MinAS of 200 becomes 180 and one of -200 becomes -220,
                                        // while a MaxAS of 500 becomes 550 and one of -50 becomes
                                        // -45.
                                        if (stepDispTemp.MinAS > 0) stepDispTemp.MinAS *= 0.9; else stepDispTemp.MinAS *= 1.1;
                                        if (stepDispTemp.MaxAS > 0) stepDispTemp.MaxAS *= 1.1; else stepDispTemp.MaxAS *= 0.9;
                                        // The step is added only when every block above finished
                                        // without an exception.
                                        StepsDisp.Add(stepDispTemp);
                                    }
                                    catch (InvalidOperationException)
                                    {
                                    }
                                    catch (XmlException)
                                    {
                                    }
                                }
                                else
                                {
                                    // Torsion has no per-step results here, so the step is skipped
                                    // whole.
                                    subreaderSTEP.Close();
                                    break;
                                }
                                subreaderSTEP.Close();
                                break;
                            case "WARPINGS":
                                // As with STEP, when results are not wanted, WARPINGS also ends
                                // the read.
                                if (!readResults)
                                {
                                    stopReading = true;
                                    break;
                                }
                                try
                                {
                                    var subreaderWarpings = myXmlReader.ReadSubtree();
                                    // One warping value per node, read as consecutive elements
                                    // from the first W. On failure the list keeps the values read
                                    // so far.
                                    Warpings = new List<double>(NbNodes);
                                    subreaderWarpings.ReadToFollowing("W");
                                    for (c = 0; c < NbNodes; c++)
                                    {
                                        Warpings.Add(subreaderWarpings.ReadElementContentAsDouble());
                                    }
                                    subreaderWarpings.Close();
                                }
                                catch (InvalidOperationException)
                                {
                                }
                                catch (XmlException)
                                {
                                }
                                break;
                            default:
                                // Skip moves past the unknown element and all its descendants to
                                // the next sibling.
                                myXmlReader.Skip();
                                break;
                        }
                    }
                    else
                    {
                        // A reader in the error state, the end of input, or an XmlException, for
                        // example from a truncated file, ends the loop. Everything read so far is
                        // kept.
                        if (myXmlReader.ReadState == ReadState.Error)
                            break;
                        try
                        {
                            if (!myXmlReader.Read())
                                break;
                        }
                        catch (XmlException)
                        {
                            break;
                        }
                    }
                }
                // Also covers files without NFBM when the field held zero on entry.
                if (NFibers == 0)
                {
                    NFibers = 1000;
                }
                myXmlReader?.Close();
            }
            catch (Exception e)
            {
                // Any exception not handled by a section ends here, for example a missing file,
                // NNODE below 1, an unknown TYPE, NGSHELLTHICK above 10, or a failure inside
                // MATERIALS, NRSHELLTHICK or SECT. The message is shown and the application is
                // shut down.
                System.Windows.MessageBox.Show("A fatal error occured, the application will close : " + e.Message);
                Application.Current.Shutdown();
            }
        }
    }
}
