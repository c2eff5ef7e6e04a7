#!/usr/bin/env python3
# STAND-IN dello strumento (stazione totale) collegato alla porta seriale: sta su un capo di una
# coppia di pseudo-terminali socat e fa la parte dello strumento nel protocollo che il plug-in usa,
# con i dati di un file preparato per la prova; registra in un file tutto cio' che il programma invia.
#
# Uso: instrument.py <protocollo> <porta> <file dati> <file registro>
#   geomax  010 Geomax GSI: "a" -> "?", FORM/CONF/LIST -> formati (300,...), JOB/CONF/LIST -> lavori,
#           JOB/RCV/OBSERV/<id> -> righe GSI16 del lavoro; una riga per ogni "? " del programma,
#           fine elenco/dati con Ctrl-Z CR LF. Carica: "a" seguito da "c" -> solo registrazione.
#           File dati: righe "JOB,<nome>,<id>,<descrizione>" seguite dalle righe GSI16 del lavoro.
#   pentax  013 Pentax DC1: a ENQ risponde con una riga per volta, la successiva dopo ogni ACK,
#           infine Ctrl-Z. File dati: righe DC1 (STS:, INH:, PPT:, RTH:, ...).
#   topcon  015 Topcon GPT 1000/2000 (WARP2): a ENQ invia <STX>riga<ETX> CR LF, la successiva dopo
#           ogni ACK, infine EOT CR LF. File dati: righe del formato Topcon.
#   nikon   012 Nikon Formato RAW: nessuna risposta, solo registrazione delle righe caricate.
import os
import select
import sys
import termios
import tty

ENQ, ACK, CTRLZ = b'\x05', b'\x06', b'\x1a'
FORMATI = ['300,16,GSI16,GSI 16 caratteri']


def leggi_dati(csFile):
    with open(csFile, encoding='latin-1') as f:
        return [r.rstrip('\r\n') for r in f if r.strip()]


class Strumento:
    def __init__(self, csProtocollo, nFd, arRighe, cRegistro):
        self.csProtocollo = csProtocollo
        self.nFd = nFd
        self.cRegistro = cRegistro
        self.bufIn = b''
        self.arCoda = []          # righe da inviare, una per ogni richiesta dello strumento
        self.bCarica = False      # Geomax: caricamento in corso, nessuna risposta
        self.bAttesaA = False     # Geomax: ricevuto "a", si attende "c" (carica) o il silenzio (scarica)
        self.arRighe = arRighe
        self.cLavori = {}
        csLav = None
        for csRiga in arRighe:
            if csRiga.startswith('JOB,'):
                arTok = csRiga.split(',')
                csLav = arTok[2]
                self.cLavori[csLav] = (arTok[1], arTok[3] if len(arTok) > 3 else '', [])
            elif csLav is not None:
                self.cLavori[csLav][2].append(csRiga)

    def invia(self, bDati):
        os.write(self.nFd, bDati)

    def invia_elenco(self, arElenco, bFine):
        """Invia il primo elemento; gli altri (e la fine) partono uno per volta alla richiesta."""
        arCoda = [r.encode('latin-1') for r in arElenco] + [bFine]
        self.invia(arCoda[0])
        self.arCoda = arCoda[1:]

    def prossimo(self):
        if self.arCoda:
            self.invia(self.arCoda.pop(0))

    def silenzio(self):
        """Nessun byte per un po': se Geomax aveva mandato solo "a" e' l'inizio dello scarico."""
        if self.bAttesaA:
            self.bAttesaA = False
            self.invia(b'?\r\n')

    def ricevi(self, bDati):
        self.cRegistro.write(bDati)
        self.cRegistro.flush()
        if self.csProtocollo == 'geomax':
            self.bufIn += bDati
            while b'\n' in self.bufIn:
                bRiga, self.bufIn = self.bufIn.split(b'\n', 1)
                self.comando_geomax(bRiga.rstrip(b'\r').decode('latin-1'))
        elif self.csProtocollo == 'pentax':
            if ENQ in bDati:
                self.invia_elenco([r + '\r\n' for r in self.arRighe], CTRLZ)
            elif ACK in bDati:
                self.prossimo()
        elif self.csProtocollo == 'topcon':
            if ENQ in bDati:
                self.invia_elenco(['\x02' + r + '\x03\r\n' for r in self.arRighe], b'\x04\r\n')
            elif ACK in bDati:
                self.prossimo()

    def comando_geomax(self, csCmd):
        if self.bCarica:
            self.bCarica = not csCmd.startswith('\x1a')
            return
        if self.bAttesaA:
            self.bAttesaA = False
            if csCmd == 'c':
                self.bCarica = True
                return
        if csCmd == 'a':
            self.bAttesaA = True
        elif csCmd == 'FORM/CONF/LIST':
            self.invia_elenco([f + '\r\n' for f in FORMATI], b'\x1a\r\n')
        elif csCmd == 'JOB/CONF/LIST':
            self.invia_elenco(['%s,%s,GSI16,%s\r\n' % (n, k, d) for k, (n, d, _) in self.cLavori.items()], b'\x1a\r\n')
        elif csCmd.startswith('JOB/RCV/OBSERV/'):
            arDati = self.cLavori.get(csCmd[len('JOB/RCV/OBSERV/'):], ('', '', []))[2]
            self.invia_elenco([r + '\r\n' for r in arDati], b'\x1a\r\n')
        elif csCmd.strip() == '?':
            self.prossimo()


def main():
    if len(sys.argv) != 5 or sys.argv[1] not in ('geomax', 'pentax', 'topcon', 'nikon'):
        sys.exit('uso: instrument.py geomax|pentax|topcon|nikon <porta> <file dati> <file registro>')
    csProtocollo, csPorta, csDati, csRegistro = sys.argv[1:]
    nFd = os.open(csPorta, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(nFd)
    termios.tcflush(nFd, termios.TCIOFLUSH)
    with open(csRegistro, 'ab') as cRegistro:
        cStrumento = Strumento(csProtocollo, nFd, leggi_dati(csDati), cRegistro)
        print('strumento %s pronto su %s' % (csProtocollo, csPorta), flush=True)
        while True:
            arPronti, _, _ = select.select([nFd], [], [], 0.5)
            if not arPronti:
                cStrumento.silenzio()
                continue
            try:
                bDati = os.read(nFd, 4096)
            except OSError:
                bDati = b''
            if bDati:
                cStrumento.ricevi(bDati)


if __name__ == '__main__':
    main()
