// Stand-in for the Google VR SDK's GvrProfile (GVR Unity SDK 1.x; not on NuGet): the screen and viewer
// (lenses, field of view, distortion) of a headset, the tangents of the left eye's view of the screen without
// lenses, and a least-squares fit of the inverse of a lens distortion r' = r * (1 + k1 r^2 + k2 r^4 + ...).
using System;

public class GvrProfile
{
    public struct Screen { public float width, height, border; }

    // alignment: 0 lenses centred on the screen; below 0 offset measured from the top; above 0 from the bottom.
    public struct Lenses { public float separation, offset, screenDistance; public int alignment; }

    // Degrees.
    public struct MaxFOV { public float outer, upper, inner, lower; }

    public struct Distortion { public float[] Coef; }

    public struct Viewer
    {
        public Lenses lenses;
        public MaxFOV maxFOV;
        public Distortion distortion;
        public Distortion inverse;
    }

    public Screen screen;
    public Viewer viewer;

    // Fills {left, top, right, bottom} (left and bottom negative): tangents from the left lens centre to the
    // edges of the left half of the screen, no wider than the viewer's field of view.
    public void GetLeftEyeNoLensTanAngles(float[] result)
    {
        float d = viewer.lenses.screenDistance;
        float cx = screen.width / 2 - viewer.lenses.separation / 2;
        float cy = viewer.lenses.alignment == 0 ? screen.height / 2
            : viewer.lenses.alignment < 0 ? screen.height - viewer.lenses.offset : viewer.lenses.offset - screen.border;
        result[0] = -Math.Min(cx / d, Tan(viewer.maxFOV.outer));
        result[1] = Math.Min((screen.height - cy) / d, Tan(viewer.maxFOV.upper));
        result[2] = Math.Min((screen.width / 2 - cx) / d, Tan(viewer.maxFOV.inner));
        result[3] = -Math.Min(cy / d, Tan(viewer.maxFOV.lower));
    }

    static float Tan(float degrees) { return (float)Math.Tan(degrees * Math.PI / 180); }

    // The largest distance from the centre to a corner of the {left, top, right, bottom} tangents.
    public static float GetMaxRadius(float[] tanAngles)
    {
        float x = Math.Max(Math.Abs(tanAngles[0]), Math.Abs(tanAngles[2]));
        float y = Math.Max(Math.Abs(tanAngles[1]), Math.Abs(tanAngles[3]));
        return (float)Math.Sqrt(x * x + y * y);
    }

    static double Distort(Distortion d, double r)
    {
        double r2 = r * r, p = r2, f = 1;
        foreach (float k in d.Coef) { f += k * p; p *= r2; }
        return r * f;
    }

    // Coefficients (as many as the distortion has) of the polynomial that maps distorted radii back, fitted
    // by least squares over numSamples radii up to maxRadius.
    public static Distortion ApproximateInverse(Distortion distortion, float maxRadius, int numSamples)
    {
        int n = distortion.Coef.Length;
        var a = new double[n, n + 1];
        for (int s = 1; s <= numSamples; s++)
        {
            double r = maxRadius * s / numSamples, rd = Distort(distortion, r);
            if (rd == 0) continue;
            var basis = new double[n];
            for (int i = 0; i < n; i++) basis[i] = Math.Pow(rd, 2 * (i + 1));
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) a[i, j] += basis[i] * basis[j];
                a[i, n] += basis[i] * (r / rd - 1);
            }
        }
        // Gaussian elimination with partial pivoting.
        for (int c = 0; c < n; c++)
        {
            int pivot = c;
            for (int i = c + 1; i < n; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[pivot, c])) pivot = i;
            for (int j = 0; j <= n; j++) { double t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t; }
            if (a[c, c] == 0) continue;
            for (int i = 0; i < n; i++)
            {
                if (i == c) continue;
                double f = a[i, c] / a[c, c];
                for (int j = c; j <= n; j++) a[i, j] -= f * a[c, j];
            }
        }
        var result = new Distortion { Coef = new float[n] };
        for (int i = 0; i < n; i++) result.Coef[i] = a[i, i] == 0 ? 0 : (float)(a[i, n] / a[i, i]);
        return result;
    }
}
