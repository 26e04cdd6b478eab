using UnityEngine;

public class TwistSwingDecomposition
{
    /// <summary>
    /// Splits q into a twist about X and a swing about Y and Z, then converts each to degrees. Any
    /// angle outside its limits rotates gameObj back by the excess; angles within limits leave it
    /// untouched.
    /// </summary>
    public static void TwistSwingDecomp(Quaternion q, GameObject gameObj, float twMin, float twMax, float sxMin, float sxMax, float syMin, float syMax)
    {
        float et = 0.00001f; // small tolerance around zero

        Vector3 swingTwistAngles = new Vector3();

    Vector3 xAxis = new Vector3(1, 0, 0);

    Vector3 zAxis = new Vector3(0, 0, 1);
        // Cross(Z, X) is the Y axis, (0,1,0).
        Vector3 crossVec = Vector3.Cross(zAxis, xAxis);

        //quanternion double-cover ensures that the resulting
        // swing and twost are unique

        float qwTemp, qxTemp, qyTemp, qzTemp;

        // q and -q are the same rotation. Forcing w >= 0 keeps Atan2 in -90..90 degrees, so the
        // doubled twist stays in -180..180.
        if (q.w < 0)
        {
            qwTemp = -q.w;  //cos(theta/2)
            qxTemp = -q.x;  //bx sin(theta/2)
            qyTemp = -q.y;  //by sin(theta/2)
            qzTemp = -q.z;  //bz sin(theta/2)
        }
        else
        {
            qwTemp = q.w;  //cos(theta/2)
            qxTemp = q.x;  //bx sin(theta/2)
            qyTemp = q.y;  //by sin(theta/2)
            qzTemp = q.z;  //bz sin(theta/2)
        }

        //compute twist
        float twist = Mathf.Atan2(qxTemp, qwTemp); // tan(twist) = sin(twist)/cos(twist) = (bx sin(theta/2)) / cos(theta/2)

        //compute swing 
        float sinpsi2squared = Mathf.Sqrt(qyTemp * qyTemp + qzTemp * qzTemp);		//sin^2(psi/2) = by^2 + bz^2
        float cospsi2squared = Mathf.Sqrt(qxTemp * qxTemp + qwTemp * qwTemp);      // cos^2(psi/2) = 1 - bz^2 = 1 - by^2 = cos(theta/2)^2 + bx^2*sin(theta/2)^2
        float swing = Mathf.Atan2(sinpsi2squared, cospsi2squared); //tan(swing) = sin(swing)/cos(swing) = sqrt(by^2 + bz^2) / sqrt(cos(theta/2)^2 + bx^2*sin(theta/2)^2)

        //decompose swing into two separate one axis swings

        float cosby = 0;
        float sinbx = 0;

        //compute sine of rotation angle around swing axis defined as psi 
        float sn = Mathf.Sin(swing); // sin(swing) = sqrt(by^2 + bz^2)

        // Near zero swing the swing axis is undefined. Both components then stay 0 rather than
        // being divided by a tiny sn.
        if (!(sn > -et && sn < et))
        {
            float swing1 = Mathf.Sin(twist);
            float swing2 = Mathf.Cos(twist);

            sinbx = (-qyTemp * swing1 + qzTemp * swing2) / sn;
            cosby = (qyTemp * swing2 + qzTemp * swing1) / sn;
        }

        //compute swing angles 
        swingTwistAngles.x = 2 * twist; // Twist(t, X) = t
        swingTwistAngles.y = cosby * 2 * swing; //swingY = (Swing1*cosby)*t
        swingTwistAngles.z = sinbx * 2 * swing; //swingZ = (Swing2*sinbx)*t

        //compute rotations for X, Y and Z;

        Quaternion qx2 = Quaternion.identity;
        Quaternion qy2 = Quaternion.identity;
        Quaternion qz2 = Quaternion.identity;

        float temp = 0;

        // X-TWIST
        if ((swingTwistAngles.x * 180) / Mathf.PI < twMin || (swingTwistAngles.x * 180) / Mathf.PI > twMax)
        {
            if ((swingTwistAngles.x * 180) / Mathf.PI < twMin)
            {
                temp = ((swingTwistAngles.x * 180) / Mathf.PI) - twMin;
                qx2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * xAxis);	  //twMin 
            }
            if ((swingTwistAngles.x * 180) / Mathf.PI > twMax)
            {
                temp = ((swingTwistAngles.x * 180) / Mathf.PI) - twMax;
                qx2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * xAxis);	    //twMax 
            }
        }

        // Y
        if ((swingTwistAngles.y * 180) / Mathf.PI < sxMin || (swingTwistAngles.y * 180) / Mathf.PI > sxMax)
        {
            if ((swingTwistAngles.y * 180) / Mathf.PI < sxMin)
            {
                temp = ((swingTwistAngles.y * 180) / Mathf.PI) - sxMin;

                qy2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * crossVec);	  //swMin  
            }
            if ((swingTwistAngles.y * 180) / Mathf.PI > sxMax)
            {
                temp = ((swingTwistAngles.y * 180) / Mathf.PI) - sxMax;

                qy2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * crossVec);	//swMax 
            }
        }

        // Z
        if ((swingTwistAngles.z * 180) / Mathf.PI < syMin || (swingTwistAngles.z * 180) / Mathf.PI > syMax)
        {
            if ((swingTwistAngles.z * 180) / Mathf.PI < syMin)
            {
                temp = ((swingTwistAngles.z * 180) / Mathf.PI) - syMin;

                qz2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * zAxis);		 //swMin 
            }

            if ((swingTwistAngles.z * 180) / Mathf.PI > syMax)
            {

                temp = ((swingTwistAngles.z * 180) / Mathf.PI) - syMax;

                qz2 = Quaternion.AngleAxis(-temp, gameObj.transform.rotation * zAxis); 	    //swMax  
            }
        }

        // The corrections are world-space rotations, so they are pre-multiplied onto the current
        // rotation.
        gameObj.transform.rotation = qx2 * qy2 * qz2 * gameObj.transform.rotation;


    }
}
