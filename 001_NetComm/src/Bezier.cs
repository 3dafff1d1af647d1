/*
 * Evaluates a Bezier curve of any degree at parameter positionOnCurve by adding up the control
 * points, each weighted by its Bernstein term C(m,i)·t^i·(1-t)^(m-i). Beziercurve works out X and
 * Z itself and passes Y to CalculateYaxis, which runs the same four passes on the y components
 * alone. An empty array gives the zero vector, because every loop is skipped.
 */
using UnityEngine;

public class Bezier
{
	//Bezier-curve generating function,including all the X Y Z coordinates

    public static Vector3 Beziercurve(Vector3[] points, float positionOnCurve)
    {
        int i = 0, j = 0;
        double Px = 0;
        double n = positionOnCurve;
        int m = points.Length - 1;
        double[] Kx = new double[m + 1];
        double[] Kz = new double[m + 1];
        double Coordinatex = 0;
        double Coordinatez = 0;

        for (i = 0; i <= m; i++)
        {
            Kx[i] = points[i].x;
            Kz[i] = points[i].z;
        }

        // j holds the binomial coefficient C(m,i), built in integer arithmetic from the previous
        // one; for three points (m = 2) it gives 1, 2, 1.
        j = 1;
        for (i = 0; i <= m; i++)
        {
            if (i == 30)
                j = 1;
            Kx[i] = Kx[i] * j;
            Kz[i] = Kz[i] * j;
            j = (m - i) * j / (i + 1);
        }
        Px = 1;

        // Multiplies term i by t^i, with Px starting at 1 and growing by a factor of t each step.
        for (i = 0; i <= m; i++)
        {
            if (i == 30)
                Px = 1;
            Kx[i] = Kx[i] * Px;
            Kz[i] = Kz[i] * Px;
            Px = Px * n;
        }

        Px = 1;
        // This pass walks backwards so that term m gets (1-t)^0 and term 0 gets (1-t)^m; at t =
        // 0.5 with three points the full weights become 0.25, 0.5 and 0.25.
        for (i = m; i >= 0; i--)
        {
            if (i == 30)
                Px = 1;
            Kx[i] = Kx[i] * Px;
            Kz[i] = Kz[i] * Px;
            Px = Px * (1 - n);
        }
        Coordinatex = 0;
        Coordinatez = 0;
        // Adding the weighted terms together gives the curve coordinate.
        for (i = 0; i <= m; i++)
        {
            Coordinatex = Coordinatex + Kx[i];
            Coordinatez = Coordinatez + Kz[i];
        }
        return new Vector3((float)Coordinatex, CalculateYaxis(points, positionOnCurve), (float)Coordinatez);
    }
	
	private static float CalculateYaxis(Vector3[] points, float positionOnCurve)
	{
		int i = 0, j = 0;
        double Px = 0;
        double n = positionOnCurve;
        int m = points.Length - 1;
        double[] Ky = new double[m + 1];
        double Coordinatey = 0;

        for (i = 0; i <= m; i++)
            Ky[i] = points[i].y;

        j = 1;
        for (i = 0; i <= m; i++)
        {
            if (i == 30)
                j = 1;
            Ky[i] = Ky[i] * j;
            j = (m - i) * j / (i + 1);
        }
        Px = 1;

        for (i = 0; i <= m; i++)
        {
            if (i == 30)
                Px = 1;
            Ky[i] = Ky[i] * Px;
            Px = Px * n;
        }

        Px = 1;
        for (i = m; i >= 0; i--)
        {
            if (i == 30)
                Px = 1;
            Ky[i] = Ky[i] * Px;
            Px = Px * (1 - n);
        }

        Coordinatey = 0;

        for (i = 0; i <= m; i++)
        {
            Coordinatey = Coordinatey + Ky[i];
        }
		
		return (float)Coordinatey;
   }
}
