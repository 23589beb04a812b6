/* Stands for ibt.dll, the handheld's Bluetooth radio switch. There is no radio here: the state is
   only remembered, and each call succeeds (0). */
static int radio_on;

unsigned IBT_On(void)
{
    radio_on = 1;
    return 0;
}

unsigned IBT_Off(void)
{
    radio_on = 0;
    return 0;
}
