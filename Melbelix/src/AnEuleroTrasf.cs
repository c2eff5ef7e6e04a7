/*
 * Builds a 3x3 rotation from a longitude and latitude in radians, then applies it or its inverse
 * to a 3D point in place. The rows of m_dM are the local east, north and up unit vectors written
 * in the earth-centred axes. m_dMInv holds their transpose, which for this orthonormal matrix is
 * also the inverse, so TrasformPoint followed by TrasformPointInv gives back the original point.
 * The matrices must be filled by the two-argument or three-argument constructor, or by Init,
 * before any point is transformed.
 */
using System;

namespace Melbelix
{
    class AnEuleroTrasf
    {
        /// <summary>
        /// Stays all zero after the parameterless constructor, so every transform yields (0, 0, 0)
        /// until Init is called.
        /// </summary>
        private double[,] m_dM = new double[3, 3];
        private double[,] m_dMInv = new double[3, 3];
        public AnEuleroTrasf()
        {
        }
        public AnEuleroTrasf(double dX, double dY, double dZ)
        {
            double dLong = 0;
            double dLat = 0;
            // Longitude and latitude are derived from the earth-centred point by this helper,
            // which fills longitude first, whereas the helper used in Init takes latitude first.
            AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat);
            m_dM[0, 0] = -Math.Sin(dLong);
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0;

            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            // Copying the entries with swapped indices builds the transpose; no numeric inversion
            // is needed because the rows are orthonormal.
            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }

        /// <summary>
        /// The angles go straight into Math.Sin and Math.Cos, so they must be in radians.
        /// </summary>
        public AnEuleroTrasf(double dLong, double dLat)
        {
            m_dM[0, 0] = -Math.Sin(dLong);
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0;

            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }
        

        public void Init(double dGeoX, double dGeoY, double dGeoZ)
        {
            double dLat = 0;
            double dLong = 0;
            // Rebuilds both matrices in place, so one instance can be reused for a new reference
            // position.
            AnConvertAngle.Geo2Car(dGeoX, dGeoY, dGeoZ, ref dLat, ref dLong);
            m_dM[0, 0] = -Math.Sin(dLong);
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0;

            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }

        public void TrasformPoint(ref double dX, ref double dY, ref double dZ)
        {
            // Results go into temporaries because all three rows read the original dX, dY and dZ.
            // Example with dLong = 0 and dLat = 0: the rows are (0,1,0), (0,0,1) and (1,0,0), so
            // (1, 0, 0) becomes (0, 0, 1).
            double d = m_dM[0, 0] * dX + m_dM[0, 1] * dY + m_dM[0, 2] * dZ;
            double e = m_dM[1, 0] * dX + m_dM[1, 1] * dY + m_dM[1, 2] * dZ;
            double f = m_dM[2, 0] * dX + m_dM[2, 1] * dY + m_dM[2, 2] * dZ;
            dX = d;
            dY = e;
            dZ = f;
        }

        public void TrasformPointInv(ref double dX, ref double dY, ref double dZ)
        {
            // Same pattern using the transpose: with zero angles, (0, 0, 1) maps back to (1, 0,
            // 0).
            double d =  m_dMInv[0, 0] * dX + m_dMInv[0, 1] * dY + m_dMInv[0, 2] * dZ;
            double e =  m_dMInv[1, 0] * dX + m_dMInv[1, 1] * dY + m_dMInv[1, 2] * dZ;
            double f =  m_dMInv[2, 0] * dX + m_dMInv[2, 1] * dY + m_dMInv[2, 2] * dZ;
            dX = d;
            dY = e;
            dZ = f;
        }

    }
}
