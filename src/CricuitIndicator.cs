using UnityEngine;
using System.Collections;

/// <summary>
/// Minimap: draws the track as a scaled line and keeps it centred on the car, rotated so the car's
/// heading points the same way on screen.
/// </summary>
public class CricuitIndicator : MonoBehaviour {

	public int pointsPerStreetEl=4;
	public float reduceFactor=0.1f;
	private Vector3	[] 		points;
	public LineRenderer r;//la linea del circuito
	public Transform		car;//la macchina
	public Vector3 relativePosition;//posizione dalla macchina
	public Camera cameraMain;//camera di riferimento
	public Transform carIndicator;//indicazione della posizione dell'auto
	public Transform	routeContainer;//il contenitore del circuito
	
	/// <summary>
	/// Waits one frame so the street elements exist before sampling them.
	/// </summary>
	IEnumerator Start () {
		//aspetto un fram
		yield return 0;
		//creo i punti
		points = new Vector3[StreetElementCompCont.c.elements.Length*pointsPerStreetEl+2];
		r.SetVertexCount (points.Length);
		int i=0;
		for (int j=0; j<StreetElementCompCont.c.elements.Length; j++) {
			for (int k=0; k<pointsPerStreetEl; k++) {
				// p runs 0, 0.25, 0.5, 0.75 for four points, so each element's end is left to the
				// next element's start.
				float p=(1f*k)/pointsPerStreetEl;
				points[i]=StreetElementCompCont.c.elements[j].s.f (p)*reduceFactor;
				r.SetPosition (i,points[i]);
				i++;
			}
		}
		points[i]=points[0];
		r.SetPosition(i, points[i]);
		i++;
		points[i]=points[1];
		r.SetPosition(i, points[i]);
		//se la camera non è specificata ne cerco quella principale
		if (cameraMain==null) {
			cameraMain = Camera.mainCamera;
		}
		//mi metto come figlio della camera
		transform.parent=cameraMain.transform;
		//imposto la rotazione fissa
		transform.localRotation = Quaternion.LookRotation (Vector3.forward, Vector3.up);
	}
	
	void Update () {
		//non faccio nulla se non ho gli elementi dello stradario
		if (points == null) {
			return;
		}
		//indicazione della macchina
		Vector3 carpos=car.position *reduceFactor;
		carpos.y=0;
		carIndicator.localPosition= carpos;
		//mi ruoto secondo la rotazione utilizzata dall'auto
		Vector3 forwardCar=car.forward;
		forwardCar.y = 0;
		Quaternion qCar = Quaternion.LookRotation (forwardCar, Vector3.up);
		//mi guardo al contrario
		qCar = Quaternion.Inverse (qCar);
		//mi ruoto di 180
		Quaternion qLocalRot = Quaternion.LookRotation (-Vector3.up,-Vector3.back);
		//mi guardo al contrario
		qLocalRot = Quaternion.Inverse (qLocalRot);
		// Heading only: forward.y is zeroed first, so slopes don't tilt the map.
		transform.localRotation = qLocalRot * qCar;
		//mi assegno la posizione relativa
		transform.localPosition = relativePosition;
		//sposto anche lo stradario
		routeContainer.localPosition = -carpos;
	}
}
