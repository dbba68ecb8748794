/// <summary>
/// Holds one int g, which the constructor, the finalizer and Enginestart each set to 100.
/// </summary>
public class car
{
    public int g;

    private car()
    {
        g = 100;
    }

    ~car()
    {
        g = 100;
    }
    public void Enginestart(){
        g = 100;
    }
}
