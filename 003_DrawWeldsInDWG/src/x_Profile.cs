using System;
using Tekla.Structures;
using Tekla.Structures.Model;

namespace DrawWeldsInDWG
{
    static class x_Profile
    {
        /// <summary>
        /// Categories returned by GetProfileType; WebThickness chooses which report property to
        /// read from them, and Unknow is the fallback for anything not matched.
        /// </summary>
        public enum Type
        {
            I_beam,
            U_beam,
            U_bent,
            L_beam,
            T_beam,
            Round_tube,
            Round_bar,
            Square_tube,
            Square_solid,
            PL_beam,
            PL_contour,
            Unknow
        }

        /// <summary>
        /// Maps the part's PROFILE_TYPE report string to a category. Any string not listed,
        /// including an empty one left when the property can't be read, ends at Unknow.
        /// </summary>
        public static Type GetProfileType(Part part)
        {


            String s = "";
            part.GetReportProperty("PROFILE_TYPE", ref s);

            if (s == "I")
            {
                return Type.I_beam;
            }
            else if (s == "L")
            {
                return Type.L_beam;
            }
            else if (s == "U")
            {
                // U profiles are split by flange thickness: a reported value of 0, or one that
                // can't be read and stays 0, gives U_bent; any other value gives U_beam.
                Double d = 0;
                part.GetReportProperty("PROFILE.FLANGE_THICKNESS", ref d);
                if (d != 0)
                {
                    return Type.U_beam;
                }
                else
                {
                    return Type.U_bent;
                }
            }
            else if (s == "T")
            {
                return Type.T_beam;
            }
            else if (s == "B")
            {
                // For "B" profiles the model object's class decides: Beam and PolyBeam both give
                // PL_beam, and ContourPlate gives PL_contour.
                if (part is Beam)
                {
                    return Type.PL_beam;
                }
                else if (part is PolyBeam)
                {
                    return Type.PL_beam;
                }
                else if (part is ContourPlate)
                {
                    return Type.PL_contour;
                }
                else
                {
                    double de1 = 0.0;
                    double de2 = 0.0;
                    part.GetReportProperty("PROFILE.HEIGHT", ref de1);
                    part.GetReportProperty("PROFILE.WIDTH", ref de2);
                    // Other "B" parts count as square solid only when height equals width, e.g. 20
                    // by 20; a 20 by 30 part leaves this branch and returns Unknow.
                    if (de2 == de1)
                        return Type.Square_solid;


                }
            }
            else if (s == "RO")
            {
                return Type.Round_tube;
            }
            else if (s == "RU")
            {
                return Type.Round_bar;
            }
            else if (s == "M")
            {
                return Type.Square_tube;
            }

            return Type.Unknow;




        }


        /// <summary>
        /// Returns 0.0 when the chosen property can't be read. The default case covers I, U_beam,
        /// T, Round_bar, Square_solid, PL_contour and Unknow.
        /// </summary>
        public static double WebThickness(Part part, Type type)
        {
            double d = 0.0;
            switch (type)
            {
                case Type.PL_beam:
                    // Plate-like beams have no web property, so the thinner cross-section
                    // dimension is used instead.
                    d = GetPlateThickness(part);
                    break;
                case Type.L_beam:
                    part.GetReportProperty("PROFILE.FLANGE_THICKNESS_1", ref d);
                    break;
                case Type.U_bent:
                    part.GetReportProperty("PROFILE.PLATE_THICKNESS", ref d);
                    break;
                case Type.Round_tube:
                    part.GetReportProperty("PROFILE.PLATE_THICKNESS", ref d);
                    break;
                case Type.Square_tube:
                    part.GetReportProperty("PROFILE.PLATE_THICKNESS", ref d);
                    break;
                default:
                    part.GetReportProperty("PROFILE.WEB_THICKNESS", ref d);
                    break;
            }

            return d;
        }



        /// <summary>
        /// Takes the smaller of profile height and width as the thickness, e.g. height 10 and width
        /// 200 gives 10. When the two are equal, width is returned, which is the same value.
        /// </summary>
        public static double GetPlateThickness(Part part)
        {
            if (part == null) return 0.0;
            double h = 0.0;
            double w = 0.0;

            part.GetReportProperty("PROFILE.HEIGHT", ref h);
            part.GetReportProperty("PROFILE.WIDTH", ref w);

            if (h < w) return h;
            return w;
        }

    }
}
