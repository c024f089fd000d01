/*
 * Searches for an instantaneous center of rotation: a point (x, y) where the summed point forces
 * from the subclass balance the applied load in both direction and moment. The constructor fixes
 * the eccentricity, the load vector, its angle and its rotation sense, and every later evaluation
 * reads them. Solve calls CalculateCapacity, which alternates bisection searches on Y (direction
 * error) and X (moment error) with a Newton step fitted on three nearby samples. If those rounds
 * fail, it reseeds from the best points found and then from fixed seeds. It reports the
 * resultant's magnitude as the capacity. Subclasses supply the point forces, the coordinate shift,
 * the C value and the zero-eccentricity case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

using static System.Math;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Solver coordinates are never handed to geometry directly: each evaluation first passes (x,
    /// y) through ShiftToCG, and the shifted point is what GetResultants receives and what the
    /// final ICRResult reports as its IC.
    /// </summary>
    public abstract class EccentricBase
    {
        #region fields

        /// <summary>
        /// Target x position for the load line: EvaluatePoint compares moments against a force at
        /// (mEccentricity, 0), and NewtonsSolution drives the derived arm toward this value.
        /// </summary>
        protected readonly double mEccentricity;
        /// <summary>
        /// Set only in the constructor; when true, every force from GetResultants is reversed in
        /// EvaluatePoint before errors are computed.
        /// </summary>
        private bool mAppliedForceCausesCWRotation;

        private readonly IVector3D mAppliedLoad;
        /// <summary>
        /// Measured from the +Y axis, the same convention CalculateResultants uses for its theta,
        /// so the Newton model can compare the two directly.
        /// </summary>
        private readonly double mThetaLoad;

        #endregion

        #region constructors

        /// <summary>
        /// Eccentricity must be non-negative (asserted); a zero load is accepted here, but
        /// CalculateCapacity asserts a non-zero load unless the zero-eccentricity path is taken.
        /// </summary>
        protected EccentricBase(double ecc, double demandX, double demandY)
        {
            Debugging.AssertCondition(ecc >= 0, "Eccentricity must be >= 0");
            mEccentricity = ecc;
            // With no Y component the X sign decides, otherwise the Y sign does: (5, 0) gives
            // true, (0, -3) gives true, and (-5, 2) gives false.
            mAppliedForceCausesCWRotation = DoubleUtility.IsZero(demandY) ? demandX > 0 : demandY < 0;
            mAppliedLoad = new Vector3D(demandX, demandY, 0);
            // Atan2 is called as (X, Y), so the angle is measured from the +Y axis. When Y is
            // negative the result is shifted by pi to bring it back toward zero. For example, (0,
            // -1) gives pi - pi = 0, and (1, -1) gives 3pi/4 - pi = -pi/4. The shift follows the
            // angle's sign, so a negative zero X (Atan2 = -pi) also comes back to 0.
            var theta = Math.Atan2(demandX, demandY);
            var correctionAngle = demandY < 0 ? (theta > 0 ? -Math.PI : Math.PI) : 0;
            mThetaLoad = theta + correctionAngle;
        }

        #endregion

        #region properties

        public IVector3D AppliedLoad => mAppliedLoad;

        /// <summary>
        /// EvaluatePoint does not use this value; it measures the load angle from +X with Atan2(Y,
        /// X), so the two direction checks use different reference axes.
        /// </summary>
        public double ThetaLoad => mThetaLoad; 

        #endregion

        #region Main Code

        /// <summary>
        /// Public entry point; any exception during the search becomes a failure result carrying
        /// the exception message.
        /// </summary>
        public Return<ICRResult> Solve()
        {
            try
            {
                return CalculateCapacity();
            }
            catch (Exception err)
            {
                // The string goes back through Return<ICRResult>'s conversion from string, so the
                // caller gets a failure value instead of an exception.
                return "Eccentric capacity solver failed: " + err.Message;
            }
        }

        private Return<ICRResult> CalculateCapacity()
        {
            // Zero eccentricity skips the iterative search entirely, so the load assertion below
            // never applies to that path.
            if (HasZeroEccentricity())
            {
                return ZeroEccentricityCapacity();
            }

            Debugging.AssertCondition(!DoubleUtility.IsZero(AppliedLoad.X) || !DoubleUtility.IsZero(AppliedLoad.Y), "Must have an applied load in the eccentric base.");

            // The three lowest* groups remember the best point by combined error, by direction
            // error alone and by moment error alone, to seed the fallbacks after the loop.
            double calcForce = 0.0;
            int cntr = 0;
            double currentX = -0.001;
            double currentY = -0.001;
            double error1 = double.MaxValue;
            double error2 = double.MaxValue;
            double minimumError = double.MaxValue;
            double lowestErrorX = 0;
            double lowestErrorY = 0;
            double lowestError1 = double.MaxValue;
            double lowestErrorX1 = 0.0;
            double lowestErrorY1 = 0.0;
            double lowestError2 = double.MaxValue;
            double lowestErrorX2 = 0.0;
            double lowestErrorY2 = 0.0;

            do
            {
                // Bisection moves currentY until the direction error is within 0.005. The
                // re-evaluation then sets error1 to the direction error and error2 to the moment
                // error at the new point.
                error2 = ErrorCalculator(ref currentX, ref currentY, VaryWhat.YVaries, ErrorWhat.ThetaError);
                EvaluatePoint(currentX, currentY, out calcForce, out error1, out error2);
                // The || short-circuits, so Newton runs only when the point is not yet within both
                // tolerances; if it converges, it moves currentX and currentY onto the answer.
                if ((Abs(error2) < 0.05 && Abs(error1) < 0.005) || BilinearNewtonsMethod(ref currentX, ref currentY))
                {
                    break; //answer found
                }
                // Same round on the other axis: currentX is bisected until the moment error is
                // within 0.05, holding the Y just found.
                error1 = ErrorCalculator(ref currentX, ref currentY, VaryWhat.XVaries, ErrorWhat.MomentError);
                EvaluatePoint(currentX, currentY, out calcForce, out error1, out error2);
                if ((Abs(error2) < 0.05 && Abs(error1) < 0.005) || BilinearNewtonsMethod(ref currentX, ref currentY))
                {
                    break; //answer found
                }
                // Each error is divided by its own tolerance so they can be added. For example,
                // error1 = 0.0025 and error2 = 0.1 give 0.5 + 2 = 2.5.
                var intermediateError = Abs(error1 / 0.005) + Abs(error2 / 0.05);
                //store error values
                if (intermediateError < minimumError)
                {
                    minimumError = intermediateError;
                    lowestErrorX = currentX;
                    lowestErrorY = currentY;
                }
                if (Abs(error1 / 0.005) < lowestError1)
                {
                    lowestError1 = Abs(error1 / 0.005);
                    lowestErrorX1 = currentX;
                    lowestErrorY1 = currentY;
                }
                if (Abs(error2 / 0.05) < lowestError2)
                {
                    lowestError2 = Abs(error2 / 0.05);
                    lowestErrorX2 = currentX;
                    lowestErrorY2 = currentY;
                }
                // The loop runs at most 51 rounds (cntr 0 through 50) and leaves with cntr = 51
                // only when no round converged.
                cntr++;

            } while (cntr <= 50);

            // Only when the rounds ran out does the search fall back, in this order: best combined
            // point, then best error1 point, then best error2 point. A point the loop converged on
            // passes the Newton test at once. Each failed Newton call leaves the coordinates
            // unchanged, so each seed is assigned explicitly.
            if (cntr > 50)
            {
                currentX = lowestErrorX;
                currentY = lowestErrorY;
            }
            if (!BilinearNewtonsMethod(ref currentX, ref currentY))
            {
                currentX = lowestErrorX1;
                currentY = lowestErrorY1;
                if (!BilinearNewtonsMethod(ref currentX, ref currentY))
                {
                    currentX = lowestErrorX2;
                    currentY = lowestErrorY2;
                    if (!BilinearNewtonsMethod(ref currentX, ref currentY))
                    {
                        // Last-resort seeds, each tried with Newton only while none succeeds: X =
                        // 0 with Y = 2, 4, 6, 8; then X = -1 with Y = -2, -4, -6, -8; then Y = 0
                        // with X = 0, -2, -4, -6, -8.
                        currentX = 0;
                        currentY = 2;
                        bool ff = false;
                        while (currentY < 10)
                        {
                            if (BilinearNewtonsMethod(ref currentX, ref currentY))
                            {
                                ff = true;
                                break;
                            }
                            currentY += 2;
                        }
                        if (!ff)
                        {
                            currentX = -1;
                            currentY = -2;
                            while (currentY > -10)
                            {
                                if (BilinearNewtonsMethod(ref currentX, ref currentY))
                                {
                                    ff = true;
                                    break;
                                }
                                currentY -= 2;
                            }
                        }
                        if (!ff)
                        {
                            currentX = 0;
                            currentY = 0;
                            while (currentX > -10)
                            {
                                if (BilinearNewtonsMethod(ref currentX, ref currentY))
                                {
                                    ff = true;
                                    break;
                                }
                                currentX -= 2;
                            }
                        }
                        if (!ff)
                        {
                            return "Eccentric capacity solver failed to converge. Please adjust the connection or reduce the loads.";
                        }
                    }
                }
            }

            // One more evaluation at the converged point supplies the capacity and the
            // reversed-if-needed point forces for the result.
            var resultants = EvaluatePoint(currentX, currentY, out calcForce, out error1, out error2);
            
            // The capacity is the resultant magnitude sqrt(rx² + ry²), and the IC point is the
            // converged coordinates after ShiftToCG.
            return new ICRResult(calcForce, CValue(calcForce), ShiftToCG(currentX, currentY), resultants);
        }

        /// <summary>
        /// Receives the converged resultant magnitude; ICRResult asserts that the returned value is
        /// non-negative.
        /// </summary>
        protected abstract double CValue(double calculatedCapacity);
        /// <summary>
        /// Maps solver coordinates to the point used for force evaluation and reported as the IC;
        /// called on every evaluation, so it should depend only on its arguments.
        /// </summary>
        protected abstract IPoint3D ShiftToCG(double xi, double yi);

        #region Evaluate and error calculation

        /// <summary>
        /// Core residual function. Given a trial point, it gets the subclass forces there, sums
        /// them, and reports the resultant magnitude, the direction mismatch against the applied
        /// load and the moment mismatch. It returns the individual point forces, reversed when the
        /// load rotates clockwise.
        /// </summary>
        private IEnumerable<ICRPointResult> EvaluatePoint(double xc, double yc, out double calculatedForce, out double calculatedErrorTheta, out double calculatedErrorMz)
        {            
            var pt = ShiftToCG(xc, yc);
            var icPts = GetResultants(pt);

            if (mAppliedForceCausesCWRotation)
            {
                icPts = icPts.Select(i => i.WithForceReversed()).ToList();
            }
            var resultants = new ResultantsForces(pt, icPts);

            var rx = resultants.ForceX;
            var ry = resultants.ForceY;
            var mz = resultants.MomentZ;
            // Z moment about (xc, yc) of the resultant (rx, ry) placed at (mEccentricity, 0). For
            // example, ecc = 3, xc = 1, yc = 0.5, rx = 2, ry = 4 gives 4·2 + 2·0.5 = 9.
            var tolMz = ry * (mEccentricity - xc) + rx * yc;

            var theta = Math.Atan2(ry, rx);
            var inputTheta = Math.Atan2(AppliedLoad.Y, AppliedLoad.X);

            //these quantities are passed back to the calling function
            calculatedForce = Math.Sqrt(rx * rx + ry * ry);
            // A plain difference of two Atan2 results, each in (-pi, pi], measured from +X; it is
            // not wrapped.
            calculatedErrorTheta = inputTheta - theta;
            calculatedErrorMz = mz - tolMz;
            return icPts;
        }


        /// <summary>
        /// Must return at least one point force: ResultantsForces asserts a non-empty sequence, and
        /// each point must lie in the XY plane with a non-zero force.
        /// </summary>
        protected abstract IReadOnlyList<ICRPointResult> GetResultants(IPoint3D icPt);

        /// <summary>
        /// Newton's sample function. It returns the resultant direction from +Y and the x position
        /// "am" on the line y = 0 where the resultant would act to produce the summed moment.
        /// Unlike EvaluatePoint, forces are not reversed here.
        /// </summary>
        private (double theta, double am) CalculateResultants(double x, double y)
        {
            IPoint3D result = ShiftToCG(x, y);
            IEnumerable<ICRPointResult> resultPts = GetResultants(result);

            ResultantsForces resultants = new ResultantsForces(result, resultPts);

            double rx = resultants.ForceX;
            double ry = resultants.ForceY;
            double mz = resultants.MomentZ;

            var theta = Math.Atan2(rx, ry);
            var sumMoment = double.MaxValue;
            // When ry is near zero the resultant never crosses y = 0 at a finite x, so am stays
            // double.MaxValue.
            if (Math.Abs(ry) > 1e-6)
            {
                // Solves mz = ry·(a − x) + rx·y for a. For example, mz = 10, rx = 1, ry = 2, x =
                // 1, y = 2 gives (10 − 2)/2 + 1 = 5.
                sumMoment = (mz - rx * y) / ry + x;
            }
            return (theta, sumMoment);
        }

        /// <summary>
        /// Bisects one coordinate (chosen by directionVarying) to drive one error (chosen by
        /// errorToMinimize) under its tolerance, moving that coordinate through the ref argument.
        /// It returns the other error from the last midpoint, or double.MaxValue when no bracket is
        /// found or after 100 halvings.
        /// </summary>
        private double ErrorCalculator(ref double currentX, ref double currentY, VaryWhat directionVarying, ErrorWhat errorToMinimize)
        {
            double etheta = double.MaxValue;
            double emz = double.MaxValue;
            // xlo/xhi hold bounds on Y and ylo/yhi hold bounds on X; the other pair keeps the
            // fixed coordinate, which the endpoint evaluations below rely on.
            double xlo = currentY;
            double xhi = currentY;
            double ylo = currentX;
            double yhi = currentX;
            bool bTheta = errorToMinimize == ErrorWhat.ThetaError ? true : false;
            
            // The range helpers take opposite flags: DetermineYRange gets true for a direction
            // search, while DetermineXRange gets true for a moment search, so both bracket the
            // error named by errorToMinimize.
            if(directionVarying == VaryWhat.YVaries ? DetermineYRange(currentX,currentY, bTheta, out xlo, out xhi) : DetermineXRange(currentX, currentY, !bTheta, out ylo, out yhi))
            {
                int cntr = 0;
                double calculatedForce;
                double etheta2 = int.MaxValue;
                double etheta1 = int.MaxValue;
                double emz2 = int.MaxValue;
                double emz1 = int.MaxValue;
                // Tolerance matches the other checks: 0.005 for the direction error and 0.05 for
                // the moment error.
                double error = errorToMinimize == ErrorWhat.ThetaError ? 0.005 : 0.05;
                do
                {
                    cntr++;
                    // Giving up here leaves the varied coordinate at the last midpoint instead of
                    // restoring the starting value.
                    if (cntr > 100)
                    {
                        return double.MaxValue;
                    }
                    if (directionVarying == VaryWhat.YVaries)
                    {
                        currentY = (xlo + xhi) / 2;
                    }
                    else
                    {
                        currentX = (ylo + yhi) / 2;
                    }
                    EvaluatePoint(currentX, currentY, out calculatedForce, out etheta, out emz);
                    if(errorToMinimize == ErrorWhat.ThetaError ? Abs(etheta) < error : Abs(emz) < error)
                    {
                        break; //found answer!
                    }
                    // Because the unused pair still holds the fixed coordinate, (ylo, xlo) is
                    // (currentX, low Y) when Y varies and (low X, currentY) when X varies, so one
                    // call covers both cases.
                    EvaluatePoint(ylo, xlo, out calculatedForce, out etheta1, out emz1);
                    if(errorToMinimize == ErrorWhat.ThetaError ? Abs(etheta1) < error : Abs(emz1) < error)
                    {
                        if (directionVarying == VaryWhat.YVaries)
                        {
                            currentY = xlo;
                        }
                        else
                        {
                            currentX = ylo;
                        }
                        break; //found answer!
                    }
                    EvaluatePoint(yhi, xhi, out calculatedForce, out etheta2, out emz2);
                    if (errorToMinimize == ErrorWhat.ThetaError ? Abs(etheta2) < error : Abs(emz2) < error)
                    {
                        if (directionVarying == VaryWhat.YVaries)
                        {
                            currentY = xhi;
                        }
                        else
                        {
                            currentX = yhi;
                        }
                        break; //found answer!
                    }
                    // Stop once the bracket is narrower than 1e-5 even if the tolerance is not
                    // met.
                    if ((directionVarying == VaryWhat.YVaries && Abs(xlo - xhi) < 0.00001) || (directionVarying == VaryWhat.XVaries && Abs(ylo - yhi) < 0.00001))
                    {
                        break;
                    }
                    // No sign change between midpoint and high end means the root lies in the low
                    // half, so the high bound moves down. For example, mid 0.3 and high 0.1 give a
                    // positive product, so hi = mid.
                    if ((errorToMinimize == ErrorWhat.ThetaError ? etheta * etheta2 : emz * emz2) >= 0)
                    {
                        if (directionVarying == VaryWhat.YVaries)
                        {
                            xhi = currentY;
                        }
                        else
                        {
                            yhi = currentX;
                        }
                    }
                    else
                    {
                        if (directionVarying == VaryWhat.YVaries)
                        {
                            xlo = currentY;
                        }
                        else
                        {
                            ylo = currentX;
                        }
                    }
                } while (true);
            }
            else
            {
                return double.MaxValue;
            }
            // Returns the error that was not minimized: after a direction search this is the
            // moment error, and after a moment search it is the direction error.
            return errorToMinimize == ErrorWhat.ThetaError ? emz : etheta;
        }

        /// <summary>
        /// Brackets a root of the selected error along X at fixed Y. It widens a symmetric window
        /// until one side changes sign against the starting point or falls within tolerance. It
        /// returns false with a ±1e-4 window after 100 widenings.
        /// </summary>
        private bool DetermineXRange(double currentX, double currentY, bool useMoment, out double lowX, out double highX)
        {
            double calcforce, etheta, emz;
            EvaluatePoint(currentX, currentY, out calcforce, out etheta, out emz);
            // An exact zero at the start returns a ±1e-5 bracket around currentX.
            if ((DoubleUtility.IsZero(emz) & useMoment) || (DoubleUtility.IsZero(etheta) & !useMoment))
            {
                //coincidentally found answer
                lowX = currentX - 0.00001;
                highX = currentX + 0.00001;
                return true;
            }
            // The half-width doubles each round: 0.1, 0.2, 0.4, and so on, reaching 0.1·2^99 on
            // the last round.
            double step = 0.1;
            double startXValue;
            double endXValue;
            int cntr = 0;
            double etheta_low;
            double etheta_high;
            do
            {
                cntr++;
                if (cntr > 100)
                {
                    break; //didn't find it!
                }
                startXValue = currentX - step;
                endXValue = currentX + step;
                etheta_low = 0;
                if (useMoment)
                {
                    // In moment mode the calls overwrite etheta but never emz, so the sign tests
                    // below compare against the starting point's selected error; theta mode keeps
                    // etheta the same way.
                    EvaluatePoint(startXValue, currentY, out calcforce, out etheta, out etheta_low);
                }
                else
                {
                    EvaluatePoint(startXValue, currentY, out calcforce, out etheta_low, out emz);
                }

                etheta_high = 0;
                if (useMoment)
                {
                    EvaluatePoint(endXValue, currentY, out calcforce, out etheta, out etheta_high);
                }
                else
                {
                    EvaluatePoint(endXValue, currentY, out calcforce, out etheta_high, out emz);
                }

                // A sign change between the start and the low side brackets the root in [currentX
                // − step, currentX].
                if ((etheta_low * emz < 0 & useMoment) || (etheta_low * etheta < 0 & !useMoment))
                {
                    lowX = startXValue;
                    highX = currentX;
                    return true;
                }
                if ((etheta_high * emz < 0 & useMoment) || (etheta_high * etheta < 0 & !useMoment))
                {
                    lowX = currentX;
                    highX = endXValue;
                    return true;
                }
                // Without a sign change, a side already within tolerance (0.05 moment, 0.005
                // direction) is still accepted as a bracket.
                if ((useMoment && Abs(etheta_low) < 0.05) || (!useMoment && Abs(etheta_low) < 0.005))
                {
                    lowX = startXValue;
                    highX = currentX;
                    return true;
                }
                if ((useMoment && Abs(etheta_high) < 0.05) || (!useMoment && Abs(etheta_high) < 0.005))
                {
                    lowX = currentX;
                    highX = endXValue;
                    return true;
                }
                step *= 2;
            } while (true);

            //we didn't find the answer
            lowX = currentX - 0.0001;
            highX = currentX + 0.0001;
            return false;
        }

        /// <summary>
        /// Mirror of DetermineXRange along Y at fixed X, with the flag selecting the direction
        /// error when true and the moment error when false. The thetaStartY/thetaEndY variables
        /// hold whichever error is selected.
        /// </summary>
        private bool DetermineYRange(double currentX, double currentY, bool useTheta, out double lowY, out double highY)
        {
            double calculatedForce, calculatedErrorTheta, calculatedErrorMz;
            EvaluatePoint(currentX, currentY, out calculatedForce, out calculatedErrorTheta, out calculatedErrorMz);
            if ((DoubleUtility.IsZero(calculatedErrorTheta) & useTheta) || (DoubleUtility.IsZero(calculatedErrorMz) & !useTheta))
            {
                //coincidentally found the answer
                lowY = currentY - 0.00001;
                highY = currentY + 0.00001;
                return true;
            }
            double step = 0.1;
            double startYValue, endYValue;
            double thetaStartY, thetaEndY;
            double eMzStartY, eMzEndY;
            int cntr = 0;
            
            do
            {
                cntr++;
                if (cntr > 100)
                {
                    break; //didn't find it
                }
                startYValue = currentY - step;
                endYValue = currentY + step;
                thetaStartY = 0;
                if (useTheta)
                {
                    EvaluatePoint(currentX, startYValue, out calculatedForce, out thetaStartY, out eMzStartY);
                }
                else
                {
                    // In moment mode only calculatedErrorTheta is overwritten, so
                    // calculatedErrorMz keeps the starting value used in the sign tests.
                    EvaluatePoint(currentX, startYValue, out calculatedForce, out calculatedErrorTheta, out thetaStartY);
                }
                thetaEndY = 0;
                if (useTheta)
                {
                    EvaluatePoint(currentX, endYValue, out calculatedForce, out thetaEndY, out eMzEndY);
                }
                else
                {
                    EvaluatePoint(currentX, endYValue, out calculatedForce, out calculatedErrorTheta, out thetaEndY);
                }

                if ((thetaStartY * calculatedErrorTheta < 0 && useTheta) || (thetaStartY * calculatedErrorMz < 0 && !useTheta))
                {
                    lowY = startYValue;
                    highY = currentY;
                    return true;
                }
                if ((thetaEndY * calculatedErrorTheta < 0 && useTheta) || (thetaEndY * calculatedErrorMz < 0 && !useTheta))
                {
                    lowY = currentY;
                    highY = endYValue;
                    return true;
                }
                if ((useTheta && Abs(thetaStartY) < 0.005) || (!useTheta && Abs(thetaStartY) < 0.05))
                {
                    lowY = startYValue;
                    highY = currentY;
                    return true;
                }
                if ((useTheta && Abs(thetaEndY) < 0.005) || (!useTheta && Abs(thetaEndY) < 0.05))
                {
                    lowY = currentY;
                    highY = endYValue;
                    return true;
                }
                step *= 2;
            } while (true);

            //didn't find an answer
            lowY = currentY - 0.0001;
            highY = currentY + 0.0001;
            return false;
        }

        /// <summary>
        /// Samples CalculateResultants at the start and at two points offset by stepDistance along
        /// perpendicular directions. Treating theta and am as linear in x and y through those three
        /// samples, it returns the point where theta equals ThetaLoad and am equals mEccentricity.
        /// </summary>
        private IPoint3D NewtonsSolution(double stepDistance, double startX, double startY)
        {
            // For example, a start of (-1, 0) gives angle 0, so b = (-1, d) and c = (-1 − d, 0):
            // one offset along +Y and one along −X.
            var angle = Math.Atan2(startY, -startX);
            var xa = startX;
            var ya = startY;
            var xb = xa + stepDistance * Sin(angle);
            var yb = ya + stepDistance * Cos(angle);
            var xc = xa - stepDistance * Cos(angle);
            var yc = ya + stepDistance * Sin(angle);

            var pt1 = CalculateResultants(xa, ya);
            var theta1 = pt1.theta;
            var mz1 = pt1.am;

            var pt2 = CalculateResultants(xb, yb);
            var theta2 = pt2.theta;
            var mz2 = pt2.am;

            var pt3 = CalculateResultants(xc, yc);
            var theta3 = pt3.theta;
            var mz3 = pt3.am;

            // Entries 0–2 and 3–5 are the coefficients of the planes theta = A·x + B·y + C and am
            // = D·x + E·y + F through the samples (Cramer's rule). Entries 6 and 7 are the x and y
            // where both targets are met. If the samples are degenerate, a zero denominator yields
            // infinity or NaN, not an exception.
            double[] newtonSoln = new[] {
            (-theta2*ya + theta2*yc + yb*theta1 - theta3*yb + theta3*ya - yc*theta1) / (xa*yb - xa*yc - ya*xb +
                ya*xc - xc*yb + yc*xb),
            -(theta1*xb - theta1*xc - xa*theta2 + xa*theta3 - theta3*xb + xc*theta2) / (xa*yb - xa*yc - ya*xb +
                ya*xc - xc*yb + yc*xb),
            (theta3*xa*yb - theta3*ya*xb + theta2*ya*xc - yb*theta1*xc + yc*theta1*xb - yc*xa*theta2) / (xa*yb -
                xa*yc - ya*xb + ya*xc - xc*yb + yc*xb),
            -(ya*mz2 - yc*mz2 - yb*mz1 + mz3*yb - ya*mz3 + yc*mz1) / (xa*yb - xa*yc - ya*xb + ya*xc - xc*yb +
                yc*xb),
            (-mz1*xb + xa*mz2 - xa*mz3 + mz3*xb - xc*mz2 + xc*mz1) / (xa*yb - xa*yc - ya*xb + ya*xc - xc*yb +
                yc*xb),
            (mz3*xa*yb - mz3*ya*xb + mz2*ya*xc - mz1*yb*xc + mz1*yc*xb - mz2*yc*xa) / (xa*yb - xa*yc - ya*xb +
                ya*xc - xc*yb + yc*xb),
            -(-xa*mEccentricity*theta3 - xa*mz3*theta2 + xa*mz3*ThetaLoad + xa*mEccentricity*theta2 - xa*mz2*ThetaLoad + xa*mz2*theta3 +
                xb*mz3*theta1 - xb*mz1*theta3 + xb*mEccentricity*theta3 - xb*mEccentricity*theta1 - xb*mz3*ThetaLoad + xb*mz1*ThetaLoad +
                mEccentricity*theta1*xc - mEccentricity*xc*theta2 + mz1*theta2*xc + mz2*ThetaLoad*xc - mz1*ThetaLoad*xc -
                xc*mz2*theta1) / (-mz2*theta3 + mz2*theta1 + mz1*theta3 - mz1*theta2 + mz3*theta2 - mz3*theta1),
            -(mz3*yb*theta1 + mEccentricity*yc*theta1 - mEccentricity*yb*theta1 - mz2*yc*theta1 - theta2*ya*mz3 -
                theta3*ya*mEccentricity - mz1*theta3*yb + theta2*ya*mEccentricity + theta3*ya*mz2 + mz1*ThetaLoad*yb -
                mz3*ThetaLoad*yb + yc*mz1*theta2 + mEccentricity*yb*theta3 - mEccentricity*yc*theta2 + mz2*ThetaLoad*yc -
                mz1*ThetaLoad*yc - ya*mz2*ThetaLoad + ya*mz3*ThetaLoad) / (-mz2*theta3 + mz2*theta1 + mz1*theta3 - mz1*theta2 + mz3*theta2 - mz3*theta1)};

            var xr = newtonSoln[6];
            var yr = newtonSoln[7];

            return new Point3D(xr, yr, 0);
        }
        #endregion

        #region Newton Iteration

        /// <summary>
        /// Newton iteration from the given point. It returns true and writes the converged point
        /// back through the refs, or returns false and leaves them unchanged.
        /// </summary>
        private bool BilinearNewtonsMethod(ref double startX, ref double startY)
        {
            double calcForce = 0.0;
            // A first pass uses 0.05 sample offsets; if that does not converge within 100 steps, a
            // second pass restarts from the original point with 0.1.
            double[] stepDistances = new[] { 0.05, 0.1 };
            double deltax = startX;
            double deltay = startY;
            for (int max = 0; max < 2; max++)
            {

                int cntr = 0;
                deltax = startX;
                deltay = startY;
                do
                {
                    double error1, error2;
                    EvaluatePoint(deltax, deltay, out calcForce, out error1, out error2);
                    // Converged when the direction error is under 0.005, the moment error is under
                    // 0.05, and the point lies within 1e15 of the origin.
                    if (Abs(error1) < 0.005 && Abs(error2) < 0.05 && Sqrt(deltax * deltax + deltay * deltay) < 1000000000000000)
                    {
                        break; //answer found!
                    }
                    cntr++;
                    if (cntr > 100)
                    {
                        break; //answer not converged
                    }
                    CalculateResultants(deltax, deltay);
                    //get next movement coordinates
                    IPoint3D pt1 = NewtonsSolution(stepDistances[max], deltax, deltay);
                    CalculateResultants(pt1.X, pt1.Y);
                    //move and restart
                    deltax = pt1.X;
                    deltay = pt1.Y;
                } while (true);

                // cntr stays at or below 100 only when the convergence break was taken, so this
                // tells success from exhaustion.
                if (cntr <= 100)
                {
                    break;

                }
                if (max == 1)
                {
                    return false;
                }
            }

            startX = deltax;
            startY = deltay;
            return true;
        } 
        #endregion

        #endregion

        #region Data structures with no logic

        /// <summary>
        /// Sums the point forces into a resultant and the Z moment of each force about the given IC
        /// point.
        /// </summary>
        public class ResultantsForces
        {
            private readonly double mForceX;
            private readonly double mForceY;
            private readonly double mMomentZ;


            public double ForceX => mForceX;

            public double ForceY => mForceY;

            public double MomentZ => mMomentZ;


            public ResultantsForces(IPoint3D icPt, IEnumerable<ICRPointResult> resultPoints)
            {
                Debugging.AssertObject(icPt, "I.C. Point cannot be null.");
                // An empty sequence is asserted against, so every GetResultants call must produce
                // at least one point.
                Debugging.AssertCondition(resultPoints != null && resultPoints.Any(), "resultPoints cannot be empty.");

                mForceX = resultPoints.Sum(i => i.Force.X);
                mForceY = resultPoints.Sum(i => i.Force.Y);
                mMomentZ = resultPoints.Sum(i =>
                {
                    // Each point's moment is the Z component of its force crossed with the line
                    // from its location to the IC point.
                    var momentFromResult = i.Force.Cross(new Line3D(i.Location, icPt)).Z;
                    return momentFromResult;
                });
            }
        }

        /// <summary>
        /// Immutable outcome of a solve: capacity, C coefficient, IC location and the individual
        /// point forces.
        /// </summary>
        public class ICRResult
        {
            private readonly double mCapacity;
            private readonly double mC;
            private readonly IPoint3D mIcPoint;
            private readonly IReadOnlyList<ICRPointResult> mResultPoints;

            public double Capacity => mCapacity;

            public double C => mC;

            public IPoint3D IC => mIcPoint;

            public IReadOnlyList<ICRPointResult> ResultPoints => mResultPoints;

            public ICRResult(double capacity, double cCoefficient, IPoint3D icPoint, IEnumerable<ICRPointResult> resultPoints)
            {
                // Capacity comes from a square root in EvaluatePoint, so only the subclass CValue
                // can break the non-negative assertions.
                Debugging.AssertCondition(capacity >= 0, "capacity cannot be negative.");
                Debugging.AssertCondition(cCoefficient >= 0, "C value cannot be negative.");
                Debugging.AssertObject(icPoint, "I.C. Point cannot be null.");
                Debugging.AssertObject(resultPoints, "resultPoints cannot be null.");
                mCapacity = capacity;
                mC = cCoefficient;
                mIcPoint = icPoint;
                mResultPoints = resultPoints.Execute();
            }
        }

        /// <summary>
        /// A single point force in the XY plane, with its location and a non-zero force vector.
        /// </summary>
        public class ICRPointResult
        {
            private readonly IPoint3D mLocation;
            private readonly IVector3D mForce;

            public IPoint3D Location => mLocation;

            public IVector3D Force => mForce;


            public ICRPointResult(IPoint3D location, IVector3D force)
            {
                Debugging.AssertCondition(DoubleUtility.IsZero(location.Z), "expecting a point in the XY plane.");
                Debugging.AssertCondition(!DoubleUtility.IsZero(force.Length), "expecting a non-zero length force vector.");

                mLocation = location;
                mForce = force;
            }

            public ICRPointResult WithForceReversed()
            {
                // Same location with the force negated; a non-zero force stays non-zero, so the
                // constructor assertions still hold.
                return new ICRPointResult(Location, Force.WithMultiply(-1));
            }
        }

        /// <summary>
        /// CalculateCapacity pairs ThetaError with a Y search and MomentError with an X search.
        /// </summary>
        private enum ErrorWhat
        {
            MomentError = 0,
            ThetaError = 1     
        }

        private enum VaryWhat
        {
            XVaries = 0,
            YVaries = 1
        }
        

        #endregion

        #region Main and Zero Ecc Capacities

        #region Zero ecc capacity

        /// <summary>
        /// When true, CalculateCapacity returns ZeroEccentricityCapacity and no iterative search or
        /// load assertion runs.
        /// </summary>
        protected abstract bool HasZeroEccentricity();

        protected const double ZeroEcc = 0.2;

        protected abstract Return<ICRResult> ZeroEccentricityCapacity();

        #endregion

        #endregion
    }
}
