/*
 * Evaluates the regularized incomplete beta function and its inverse, and wraps them as a beta
 * distribution. betai uses the continued fraction in betacf for moderate a and b. When both exceed
 * SWITCH, it uses the betaiapprox quadrature over the inherited Gauleg18 tables instead. invbetai
 * starts from a closed-form guess and refines it by calling betai. Betadist checks its shape
 * parameters once and passes them to these routines.
 */
using System;
using System.Linq;

namespace Calsaria.Support.Maths
{
    class Beta: Gauleg18
    { 
        /// <summary>
        /// When both a and b exceed this value, betai switches to betaiapprox.
        /// </summary>
        const int SWITCH = 3000;
        const double EPS = Double.Epsilon;
        const double FPMIN = Double.NegativeInfinity;

        public  double betai(double a, double b, double x)
           {
             double bt;
             if (a <= 0.0 || b <= 0.0) throw new System.Exception("Bad a or b in routine betai");
             if (x < 0.0 || x > 1.0) throw new System.Exception("Bad x in routine betai");
             // The endpoints return exactly 0 or 1, which avoids taking the log of zero below.
             if ((x==0.0) || (x==1.0)) return(x);
             if (a > SWITCH && b > SWITCH ) return(betaiapprox(a,b,x));
              // bt is x^a·(1-x)^b scaled by the gammln terms, computed in logs.
              bt=Math.Exp(Gamma.gammln(a+b)-Gamma.gammln(a)-Gamma.gammln(b)+a*Math.Log(x)+b*Math.Log(1.0-x));
             // Below (a+1)/(a+b+2) the continued fraction is used directly; otherwise it goes
             // through the symmetry I_x(a,b) = 1 - I_{1-x}(b,a). For a = 2 and b = 3 the split is
             // 3/7, so x = 0.3 takes the first branch and x = 0.6 the second.
             if (x < (a+1.0)/(a+b+2.0))
                 return bt*betacf(a,b,x)/a;
              else
                  return 1.0-bt*betacf(b,a,1.0-x)/b;
            }

        public  double betacf(double a, double b, double x)
            {
             long m,m2;
             double aa,c,d,del,h,qab=0,qam,qap;
            qab=a+b;
            qap=a+1.0;
            qam=a-1.0;
            c=1.0;
             d=1.0-qab*x/qap;
             if (Math.Abs(d) < FPMIN) d=FPMIN;
             d=1.0/d;
             h=d;
             // Each pass applies one even and one odd term of the continued fraction in Lentz
             // form. The loop stops when the factor del is within EPS of 1, or after 9999 passes.
             for (m=1;m<10000;m++)
            {
                 m2=2*m;
                 aa=m*(b-m)*x/((qam+m2)*(a+m2));
                 d=1.0+aa*d;
                 if (Math.Abs(d) < FPMIN) d=FPMIN;
                 c=1.0+aa/c;
                 if (Math.Abs(c) < FPMIN) c=FPMIN;
                 d=1.0/d;
                 h *= d*c;
                 aa = -(a+m)*(qab+m)*x/((a+m2)*(qap+m2));
                 d=1.0+aa*d;
                 if (Math.Abs(d) < FPMIN) d=FPMIN;
                 c=1.0+aa/c;
                 if (Math.Abs(c) < FPMIN) c=FPMIN;
                 d=1.0/d;
                 del=d*c;
                 h *= del;
                 if (Math.Abs(del-1.0) <= EPS) break;
            }
             return h;
            }

        public  double betaiapprox(double a, double b, double x)
           {
             int j;
              double t, xu, yl, yu, z, a1, b1, lna, lnb;

            a1=a-1.0;
            b1=b-1.0;
            // t is the mean a/(a+b) and z the standard deviation. The interval runs from x to xu,
            // which lies at least 5z beyond x and 10z beyond t, clipped to [0, 1].
            t = a/(a+b);
            lna = Math.Log(t);
            lnb = Math.Log(1.0-t);
             z=Math.Sqrt(a*b/((a+b)*(a+b)*(a+b+1.0)));
             if (x>( a/(a+b))) {
                 if (x >= 1.0)
                     return 1.0;
                 xu=Math.Min(1.0,Math.Max(t+10.0*z,x+5.0*z));

            } else {
                 if (x <= 0.0)
                     return 0.0;
                 xu=Math.Max(0.0,Math.Min(t-10.0*z,x-5.0*z));

             }
             // Sums the weighted integrand at 18 points. The integrand is the density relative to
             // its value at t, evaluated in logs.
             for (j=0,yl=0.0;j<ngau;j++) {
                 yu=x+(xu-x)*y[j];
                 yl += w[j]*Math.Exp(a1*(Math.Log(yu)-lna)+b1*(Math.Log(1.0-yu)-lnb));

             }
             // Restores the scale with the gammln terms. Above the mean, xu > x, so anss is the
             // upper tail and 1 - anss is returned. At or below it, xu < x, so anss is negative
             // and -anss is the lower tail.
             double anss = yl*(xu-x)*Math.Exp(a1*lna-Gamma.gammln(a)+b1*lnb-Gamma.gammln(b)+Gamma.gammln(a+b));

             if (anss > 0.0)
            {
                return 1.0-anss;
            }
             else
            {
                return -anss;
            }
            }

        public  double invbetai(double p, double a, double b)
           {
             double ans, pth, t, u, xc, y, yc, z, a1, b1, d, lna, lnb ;


             a1=a-1.0;
             b1=b-1.0;
            if (p <= 0.0) return 0.0;
            else if (p >= 1.0) return 1.0;

            // For a, b ≥ 1, the guess comes from a rational approximation to a normal deviate for
            // the tail probability pth, mapped to x through a and b. For example, p = 0.7 uses pth
            // = 0.3 and leaves y unflipped.
            if ((a >= 1.0) && (b >= 1.0)) {

             pth = (p < 0.5 ? p : 1.0-p);
             ans= Math.Sqrt(-2.0*Math.Log(pth));
             y = (2.30753+ans*0.27061)/(1.0+ans*(0.99229+ans*0.04481))-ans;
             if (p < 0.5) y = -y;
             xc=(y*y-3.0)/6.0;
             z=2.0/(1.0/(2.0*a-1.0)+1.0/(2.0*b-1.0));
             yc=y*Math.Sqrt(xc+z)/z-(1.0/(2.0*b-1.0)-1.0/(2.0*a-1.0))*(xc+(5.0/6.0)-2.0/(3.0*z));
             ans=a/(a+b*Math.Exp(2.0*yc)) ;

            } else {
              // Otherwise, the guess inverts simple power laws near each end of (0,1). The end is
              // chosen by comparing p with the left term's share y/yc.
              lna = Math.Log(a/(a+b)) ;
              lnb = Math.Log(b/(a+b));
             y=Math.Exp(a*lna)/a;
              xc=Math.Exp(b*lnb)/b;
              yc=y+xc;
              if (p < (y/yc)) {
                ans=Math.Pow(a*yc*p,1.0/a);
              } else {
                ans=(1.0-Math.Pow(b*yc*(1.0-p),1.0/b));
             }
            }

            // At most ten refinement steps. t is the Newton step (betai error divided by d), and u
            // adds a second-order correction whose factor is capped at 1.
            for (int j=0;j<10;j++) {
                if ((ans == 0.0) || (ans == 1.0)) return(ans);
                y=betai(a,b,ans)-p ;
                d=Math.Exp(a1*Math.Log(ans)+b1*Math.Log(1.0-ans)+Gamma.gammln(a+b)-Gamma.gammln(a)-Gamma.gammln(b));
                t=y/d ;
                u=t/(1.0-0.5*Math.Min(1.0,t*(a1/ans-b1/(1.0-ans))));
                ans -= u;
                // A step that leaves (0,1) is replaced by a move halfway from the previous value
                // to the crossed bound.
                if (ans <= 0.0) ans = 0.5*(ans+u);
                if (ans >= 1.0) ans = 0.5*(ans+u+1.0);
                // Stops once the step is below 1e-8 relative to ans, but never on the first pass.
                if (Math.Abs(u) < 1.0e-8*ans && j > 0 ) break;
            }
            return (ans);
          }

    }

    class Betadist: Beta
    {
        /// <summary>
        /// fac caches the gammln normalisation so p does not recompute it on each call.
        /// </summary>
        double alph,bet,fac;
        Betadist(double aalph, double bbet)
        {
            alph = aalph;
            bet  = bbet;

          if (alph <= 0.0 || bet <= 0.0) throw new System.Exception("bad alph,bet in Betadist");
           fac = Gamma.gammln(alph + bet) - Gamma.gammln(alph) - Gamma.gammln(bet);
        }

        double p(double x)
        {
          // The density uses logs of x and 1-x, so both ends are excluded.
          if (x <= 0.0 || x >= 1.0) throw new System.Exception("bad x in Betadist");
           return Math.Exp((alph - 1.0) * Math.Log(x) + (bet - 1.0) *Math.Log(1.0 - x) + fac);
        }
        double cdf(double x)
        {
          if (x < 0.0 || x > 1.0) throw new System.Exception("bad x in Betadist");
          // The distribution function is the incomplete beta function with the stored shape
          // parameters.
          return betai(alph,bet,x);
        }

        double invcdf(double p)
        {
          if (p < 0.0 || p > 1.0) throw new System.Exception("bad p in Betadist");
           // Quantile: the x whose cdf equals p.
           return invbetai(p, alph, bet);
        }
    }
}
