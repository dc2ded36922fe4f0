/*
 * Shows its first two children and plays a named Animator state to animate dealing, one state per
 * target in Brisca and Chinchon. desactivar plays the reset state and hides both children. Start
 * caches the children and the Animator, so calls before Start fail.
 */
using UnityEngine;

public class RepartirScript : MonoBehaviour
{
    GameObject abajo;
    GameObject arriba;
    Animator animador;
    // Start is called before the first frame update
    void Start()
    {
        // Needs at least two children: the first is taken as abajo, the second as arriba.
        abajo = this.transform.GetChild(0).gameObject;
        arriba = this.transform.GetChild(1).gameObject;
        animador = this.GetComponent<Animator>();
    }

    private void activar()
    {
        abajo.SetActive(true);
        arriba.SetActive(true);
    }

    public void desactivar()
    {
        animador.Play("RepartirReset");
        abajo.SetActive(false);
        arriba.SetActive(false);
    }

    //brisca
    public void repartir_a_jugador1()
    {
        this.activar();
        animador.Play("RepartirJUG");
    }

    public void repartir_a_jugador2()
    {
        this.activar();
        animador.Play("RepartirCPU");
    }


    //chinchon
    public void ChinchonRepartirAJugador1()
    {
        this.activar();
        animador.Play("Chinchon_Descarte_a_J1");
    }

    public void ChinchonRepartirAJugador2()
    {
        this.activar();
        animador.Play("Chinchon_Descarte_a_J2");
    }
}
