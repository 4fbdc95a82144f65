/*
 * Renames repeated material names in place so that each is unique, keeping the list order. Every
 * occurrence of a repeated name becomes "name #n", numbered 1, 2, … in list order. Other names are
 * only trimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Diamond.Common.Parser
{
    public static class MaterialsParser
    {
        public static void FixDuplicatedNames(List<string> materials)
        {
            // Duplicates are found by exact, untrimmed string match.
            List<string> dupl = materials.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList();

            List<string> dupl_materials = new List<string>();
            List<string> final_materials = new List<string>();

            foreach(var material in materials)
            {
                if (dupl.Contains(material))
                {
                    AddMaterialWithIndexNumber(dupl_materials, material);
                }
            }

            int n = 0;
            foreach (var material in materials)
            {
                if (dupl.Contains(material))
                {
                    final_materials.Add(dupl_materials[n]);
                    n++;
                }
                else
                {
                    final_materials.Add(material.Trim());
                }
            }

            // Every element is in the list, so this empties it before the renamed entries are
            // appended.
            materials.RemoveAll(m => materials.Contains(m));
            materials.AddRange(final_materials);
        }

        static void AddMaterialWithIndexNumber(List<string> materials, string name)
        {
            string nameToAdd = name.Trim();

            // Finds suffixes that were already handed out for this name and takes the number after
            // the last '#'. For example, "Steel #1" and "Steel #2" yield 3. The seed 0 makes the
            // first one #1.
            var marEND = materials.Where(o => o.StartsWith(nameToAdd + " #"));
            List<int> list = new List<int>();
            list.Add(0);

            foreach(var mat in marEND)
            {
                var mat_END = mat.Split('#');
                int numberMatEND;
                if(int.TryParse(mat_END.Last(), out numberMatEND))
                {
                    list.Add(numberMatEND);
                }
            }

            int index = list.Max() + 1;
            materials.Add(nameToAdd + " #" + index);
        }
    }
}
