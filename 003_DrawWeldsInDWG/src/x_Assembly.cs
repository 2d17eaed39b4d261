/*
 * Gathers the parts of one or more assemblies into a single list, with the main part of each
 * assembly followed by its secondaries, and keeps the first assembly as Ref. GetSolidList then
 * returns one solid per part in that same order.
 */
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;


namespace DrawWeldsInDWG
{
    class x_Assembly
    {
        public Assembly Ref;

        public List<Part> PartList;
        /// <summary>
        /// Indexing [0] means an empty list throws. Secondaries that are not Part objects are
        /// dropped.
        /// </summary>
        public x_Assembly(List<Assembly> assemblyList)
        {
            Ref = assemblyList[0];
            PartList = new List<Part>();
            foreach (Assembly assembly in assemblyList)
            {
                Part mainPart = assembly.GetMainPart() as Part;
                PartList.Add(mainPart);
                ArrayList list = assembly.GetSecondaries();
                for (int i = 0; i < list.Count; i++)
                {
                    Part secondary = list[i] as Part;
                    if (secondary != null)
                    {
                        PartList.Add(secondary);
                    }
                }
            }

        }

        public List<Solid> GetSolidList()
        {
            List<Solid> solidList = new List<Solid>();
            foreach (Part part in PartList)
            {
                solidList.Add(part.GetSolid());
            }
            return solidList;
        }

    }
}
