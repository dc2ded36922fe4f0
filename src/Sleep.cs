using System;
using System.Threading.Tasks;
using UnityEngine;

public class Sleep
{
    /// <summary>
    /// NUMBER_OF_WAITING_CASE (-123) marks "still waiting"; a caller polls GetCurrentCase until it
    /// changes.
    /// </summary>
    private int NextCase = NUMBER_OF_WAITING_CASE;
    private const int NUMBER_OF_WAITING_CASE = -123;
    private int CurrentCase = 0;

    private float CurrentTime;//<- Si se hace con tiempo real va mucho mejor, pero no se puede parar como con la otra

    private float SecondsIncrement;

    private Integer acceso; //variable para acceder desde MonoBehaviour al case en el que se ha parado el programa

    private int _loads; // counts Load calls, so only the latest wait moves to its case

    public Sleep()
    {
    }

    public void Stop()
    {
        this.NextCase = this.CurrentCase = NUMBER_OF_WAITING_CASE;
    }

    public int GetCurrentCase()
    {
        return this.CurrentCase;
    }

    public void Load(int nextCase, float seconds)
    {
        this.CurrentCase = NUMBER_OF_WAITING_CASE;
        this.NextCase = nextCase;
        TheWaiting(seconds);
    }

    /// <summary>
    /// The delay finishes off the main thread's frame timing and ignores Time.timeScale, and Stop
    /// does not cancel it: a pending wait still writes NextCase afterwards. A wait overtaken by a
    /// later Load writes nothing.
    /// </summary>
    private async void TheWaiting(float Seconds)
    {
        int load = ++_loads;
        await Task.Delay(TimeSpan.FromSeconds(Seconds));
        if (load == _loads) this.CurrentCase = this.NextCase;
    }

    public Sleep(ref Integer entero){
        acceso = entero;
    }

    public static void descansar(float segundos)
    {
        // Blocks the calling thread; on the main thread the whole game freezes for that time.
        System.Threading.Thread.Sleep((int)(segundos * 1000));
    }


    //funciones para case
    public void cargar(int case_sig,float seg)
    {
        // -1 signals waiting to the shared Integer; only works with an instance built with the
        // Integer constructor.
        this.acceso.entero = -1;

        CurrentTime = Time.realtimeSinceStartup;
        NextCase = case_sig;
        SecondsIncrement = seg;
    }

    public void listo()
    {
        // Uses real time, so a paused timeScale does not delay it; listo has to be called every
        // frame to take effect.
        if (Time.realtimeSinceStartup >= CurrentTime + SecondsIncrement)
            this.acceso.entero = NextCase;
    }

}
