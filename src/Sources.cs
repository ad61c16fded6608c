namespace gUSB_Programmer
{
    // The firmware sources of the programmer models. WinPicPr2 only constructs them, so they hold
    // nothing yet.
    class Source_4in1_Undercover
    {
    }

    class Source_3in1_microVista
    {
    }

    class Source_3in1_Vista
    {
    }

    class Source_2in1_Pro
    {
    }

    class Source_Pic_Pro
    {
    }

    class Source_Pic_Bas
    {
    }

    class Source_Pic_Pro_3
    {
    }
}
